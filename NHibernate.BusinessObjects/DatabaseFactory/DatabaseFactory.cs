/*
 * Checks, creates and deletes the database of a business document. BusinessDocument creates the
 * subclass named DatabaseFactory plus the EDatabaseType member that its NHibernate dialect gives.
 */
using NHibernate.Connection;

namespace NHibernate.BusinessObjects.DatabaseFactory
{
    internal enum EDatabaseType
    {
        SqlServer2005,
        SqlServer2008,
        SqlServerCompact,
        Firebird
    }

    internal abstract class DatabaseFactory
    {
        public abstract bool ExistsDatabase(IConnectionProvider connectionProvider, string server, string database, string databaseFile, string user, string password);

        public abstract void CreateDatabase(IConnectionProvider connectionProvider, string server, string database, string databaseFile, string user, string password);

        public abstract void DropDatabase(IConnectionProvider connectionProvider, string server, string database, string databaseFile, string user, string password);

        protected static string BuildConnectionString(EDatabaseType databaseType, string server, string database, string databaseFile, string user, string password)
        {
            return new ConnectionInfo { Server = server, Database = database, DatabaseFile = databaseFile, User = user, Password = password }
                .BuildConnectionString(databaseType);
        }
    }
}
