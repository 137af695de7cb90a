/*
 * Passes query building on to the wrapped provider and adds session checks to execution. The typed
 * CreateQuery wraps its result in Queryable<TElement>, so later enumeration is checked; the
 * untyped CreateQuery returns the inner result unwrapped. Execute, which runs operators that yield
 * a single value, tests the thread and begins the internal transaction before it hands the
 * expression on.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

namespace NHibernate.BusinessObjects
{
    internal class QueryProvider : IQueryProvider
    {
        private IQueryProvider InternalQueryProvider { get; set; }
        private BusinessSession Session { get; set; }

        public QueryProvider(IQueryProvider provider, BusinessSession session)
        {
            Session = session;
            InternalQueryProvider = provider;
        }

        #region IQueryProvider Impl.

        public IQueryable CreateQuery(Expression expression)
        {
            return InternalQueryProvider.CreateQuery(expression);
        }

        public IQueryable<TElement> CreateQuery<TElement>(Expression expression)
        {
            return new Queryable<TElement>(InternalQueryProvider.CreateQuery<TElement>(expression), Session);
        }

        public object Execute(Expression expression)
        {
            // Any failure, including one from the thread test or from starting the transaction, is
            // rethrown as a ReadError BusinessException with the original as its inner exception.
            try
            {
                Session.TestThread();
                Session.BeginInternalTransaction();
                return InternalQueryProvider.Execute(expression);
            }
            catch (Exception ex)
            {
                throw new BusinessException(Session, EBusinessError.ReadError, "Could not execute LINQ expression.",
                                            ex);
            }
        }

        public TResult Execute<TResult>(Expression expression)
        {
            // Same checks and the same exception wrapping as the untyped Execute.
            try
            {
                Session.TestThread();
                Session.BeginInternalTransaction();
                return InternalQueryProvider.Execute<TResult>(expression);
            }
            catch (Exception ex)
            {
                throw new BusinessException(Session, EBusinessError.ReadError, "Could not execute LINQ expression.",
                                            ex);
            }
        }

        #endregion
    }
}
