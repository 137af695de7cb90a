/*
 * Defines the Code Contracts preconditions for IDatabaseManager. Every member is a stub that
 * ignores its input or returns its type's default, so the class does no database work itself. Only
 * the DataModelDescription setter and Connect carry checks.
 */
using System;
using System.Diagnostics.Contracts;
using NHibernate.BusinessObjects;

namespace Solrolin.Common.Database
{
    public abstract class DatabaseManagerContract : IDatabaseManager
    {
        public event EventHandler Connected
        {
            add
            {
            }
            remove
            {
            }
        }

        public event EventHandler Disconnected
        {
            add
            {
            }
            remove
            {
            }
        }

        public string DataModelDescription
        {
            get
            {
                return default(string);
            }
            set
            {
                // A null or empty description fails this precondition as an ArgumentException. Any
                // other value is discarded, so the getter still returns null.
                Contract.Requires<ArgumentException>(!String.IsNullOrEmpty(value));
            }
        }

        public string ConfigurationFile { get; set; }

        public void Connect(string server, string database, string user, string password)
        {
            // Only server and database must be non-empty. User and password have no precondition,
            // so empty credentials pass.
            Contract.Requires<ArgumentException>(!String.IsNullOrEmpty(server));
            Contract.Requires<ArgumentException>(!String.IsNullOrEmpty(database));
        }

        public void Disconnect()
        {
        }

        public bool IsConnected
        {
            get { return default(bool); }
        }

        public IBusinessDocument Document
        {
            get { return default(IBusinessDocument); }
        }

        public string Server
        {
            get { return default(string); }
        }

        public string Database
        {
            get { return default(string); }
        }

        protected DatabaseManagerContract()
        {
        }
    }
}
