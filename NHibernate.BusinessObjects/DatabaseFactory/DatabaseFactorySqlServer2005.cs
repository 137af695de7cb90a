/*
 * Checks, creates and drops a SQL Server database through the SQL Server provider of the .NET
 * Framework, connected to the server's master database.
 */
using System.Data;
using System.Data.SqlClient;
using NHibernate.Connection;

namespace NHibernate.BusinessObjects.DatabaseFactory
{
    /// <summary>
    /// Each operation opens its own connection to the server's master database. The document's
    /// database name and file travel only as parameters.
    /// </summary>
    internal class DatabaseFactorySqlServer2005 : DatabaseFactory
    {
        public override bool ExistsDatabase(IConnectionProvider connectionProvider, string server, string database, string databaseFile, string user, string password)
        {
            // COUNT(*) comes back as a boxed int, and a value above zero means a database of that
            // name exists.
            return (int)Execute(server, user, password, "SELECT COUNT(*) FROM sys.databases WHERE name = @name", database, null) > 0;
        }

        public override void CreateDatabase(IConnectionProvider connectionProvider, string server, string database, string databaseFile, string user, string password)
        {
            // CREATE DATABASE takes no parameters for names, so the statement is built on the
            // server with QUOTENAME. For example, name Sales and file C:\db\s.mdf give CREATE
            // DATABASE [Sales] ON (NAME = [Sales], FILENAME = 'C:\db\s.mdf'), and a null file
            // gives CREATE DATABASE [Sales].
            Execute(server, user, password,
                    "DECLARE @sql NVARCHAR(MAX); SET @sql = N'CREATE DATABASE ' + QUOTENAME(@name) + " +
                    "CASE WHEN @file IS NULL THEN N'' ELSE N' ON (NAME = ' + QUOTENAME(@name) + N', FILENAME = ' + QUOTENAME(@file, '''') + N')' END; EXEC (@sql)",
                    database, databaseFile);
        }

        public override void DropDatabase(IConnectionProvider connectionProvider, string server, string database, string databaseFile, string user, string password)
        {
            SqlConnection.ClearAllPools();
            // SINGLE_USER WITH ROLLBACK IMMEDIATE disconnects other sessions and rolls back their
            // work, so they cannot block the drop.
            Execute(server, user, password,
                    "DECLARE @sql NVARCHAR(MAX); SET @sql = N'ALTER DATABASE ' + QUOTENAME(@name) + N' SET SINGLE_USER WITH ROLLBACK IMMEDIATE; DROP DATABASE ' + QUOTENAME(@name); EXEC (@sql)",
                    database, null);
        }

        private static object Execute(string server, string user, string password, string statement, string database, string databaseFile)
        {
            using (var connection = new SqlConnection(BuildConnectionString(EDatabaseType.SqlServer2005, server, "master", null, user, password)))
            using (var command = new System.Data.SqlClient.SqlCommand(statement, connection))
            {
                command.Parameters.Add("@name", SqlDbType.NVarChar, 128).Value = database;
                // DBNull rather than null, so the parameter is still sent and @file IS NULL holds.
                command.Parameters.Add("@file", SqlDbType.NVarChar, 260).Value = (object)databaseFile ?? System.DBNull.Value;
                connection.Open();
                return command.ExecuteScalar();
            }
        }
    }

    /// <summary>
    /// Adds nothing. The separate class gives the SqlServer2008 database type a factory of its own
    /// name.
    /// </summary>
    internal class DatabaseFactorySqlServer2008 : DatabaseFactorySqlServer2005
    {
    }
}
