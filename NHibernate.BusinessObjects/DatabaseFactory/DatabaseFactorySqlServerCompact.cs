/*
 * A SQL Server Compact database is a file. Its engine is reached by name, as NHibernate's driver
 * reaches the Compact provider, so the assembly is needed only where such a document is created.
 */
using System;
using System.IO;
using NHibernate.Connection;

namespace NHibernate.BusinessObjects.DatabaseFactory
{
    internal class DatabaseFactorySqlServerCompact : DatabaseFactory
    {
        private const string EngineType = "System.Data.SqlServerCe.SqlCeEngine, System.Data.SqlServerCe";

        public override bool ExistsDatabase(IConnectionProvider connectionProvider, string server, string database, string databaseFile, string user, string password)
        {
            return File.Exists(databaseFile);
        }

        public override void CreateDatabase(IConnectionProvider connectionProvider, string server, string database, string databaseFile, string user, string password)
        {
            var engineType = System.Type.GetType(EngineType, true);
            using (var engine = (IDisposable)Activator.CreateInstance(engineType, BuildConnectionString(EDatabaseType.SqlServerCompact, server, database, databaseFile, user, password)))
            {
                engineType.GetMethod("CreateDatabase", System.Type.EmptyTypes).Invoke(engine, null);
            }
        }

        public override void DropDatabase(IConnectionProvider connectionProvider, string server, string database, string databaseFile, string user, string password)
        {
            File.Delete(databaseFile);
        }
    }
}
