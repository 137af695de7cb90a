/*
 * Checks, creates and drops a Firebird database through the Firebird ADO.NET provider. Each call
 * builds its connection string from the given server, database or file and credentials. A database
 * counts as present when a connection to it opens.
 */
using FirebirdSql.Data.FirebirdClient;
using NHibernate.Connection;

namespace NHibernate.BusinessObjects.DatabaseFactory
{
    internal class DatabaseFactoryFirebird : DatabaseFactory
    {
        // isc_io_error: the server cannot open the database file.
        private const int IoError = 335544344;

        public override bool ExistsDatabase(IConnectionProvider connectionProvider, string server, string database, string databaseFile, string user, string password)
        {
            try
            {
                using (var connection = new FbConnection(BuildConnectionString(EDatabaseType.Firebird, server, database, databaseFile, user, password)))
                {
                    // Disposing the opened connection returns it to the provider's pool, which
                    // DropDatabase clears.
                    connection.Open();
                }
                return true;
            }
            catch (FbException exception) when (exception.ErrorCode == IoError)
            {
                // Only the I/O error means absent. Any other FbException, such as rejected
                // credentials, propagates to the caller.
                return false;
            }
        }

        public override void CreateDatabase(IConnectionProvider connectionProvider, string server, string database, string databaseFile, string user, string password)
        {
            FbConnection.CreateDatabase(BuildConnectionString(EDatabaseType.Firebird, server, database, databaseFile, user, password));
        }

        public override void DropDatabase(IConnectionProvider connectionProvider, string server, string database, string databaseFile, string user, string password)
        {
            // Pooled connections keep the database in use.
            FbConnection.ClearAllPools();
            FbConnection.DropDatabase(BuildConnectionString(EDatabaseType.Firebird, server, database, databaseFile, user, password));
        }
    }
}
