/*
 * Wraps a LINQ query so that enumerating it first checks the calling thread and begins the
 * session's internal transaction. Because the wrapped provider returns a new wrapper for each
 * typed query it composes, these checks carry through chained operators such as Where or OrderBy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace NHibernate.BusinessObjects
{
    internal class Queryable<T> : IOrderedQueryable<T>
    {
        private IQueryable<T> InternalQueryable { get; set; }
        private BusinessSession Session { get; set; }

        public Queryable(IQueryable<T> queryable, BusinessSession session)
        {
            Session = session;
            InternalQueryable = queryable;
            // Wrapping the provider is what makes chained operators return Queryable<T> rather
            // than the bare inner query.
            Provider = new QueryProvider(InternalQueryable.Provider, session);
        }

        #region IEnumerable<T> Members

        public IEnumerator<T> GetEnumerator()
        {
            Session.TestThread();
            Session.BeginInternalTransaction();
            return InternalQueryable.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Calls the generic GetEnumerator, which runs the same two checks again.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            Session.TestThread();
            Session.BeginInternalTransaction();
            return GetEnumerator();
        }

        #endregion

        // IQueryable Impl.

        public Expression Expression
        {
            get { return InternalQueryable.Expression; }
        }

        public System.Type ElementType
        {
            get { return InternalQueryable.ElementType; }
        }

        public IQueryProvider Provider { get; set; }
    }
}
