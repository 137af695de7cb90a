/*
 * Where a business document's database is: server, database name or file, and the credentials.
 * Builds the connection string for each database type the documents know.
 */
using System.Data.Common;
using NHibernate.BusinessObjects.DatabaseFactory;

namespace NHibernate.BusinessObjects
{
    internal class ConnectionInfo
    {
        public string Server { get; set; }
        public string Database { get; set; }
        public string DatabaseFile { get; set; }
        public string User { get; set; }
        public string Password { get; set; }

        public string BuildConnectionString(EDatabaseType databaseType)
        {
            var builder = new DbConnectionStringBuilder();
            switch (databaseType)
            {
                case EDatabaseType.SqlServer2005:
                case EDatabaseType.SqlServer2008:
                    builder["Data Source"] = Server;
                    builder["Initial Catalog"] = Database;
                    if (string.IsNullOrEmpty(User))
                    {
                        builder["Integrated Security"] = true;
                    }
                    else
                    {
                        builder["User ID"] = User;
                        builder["Password"] = Password;
                    }
                    break;
                case EDatabaseType.SqlServerCompact:
                    builder["Data Source"] = DatabaseFile;
                    if (!string.IsNullOrEmpty(Password))
                        builder["Password"] = Password;
                    break;
                case EDatabaseType.Firebird:
                    builder["DataSource"] = string.IsNullOrEmpty(Server) ? "localhost" : Server;
                    // On a server, a database given by name alone is the path of its file there.
                    builder["Database"] = string.IsNullOrEmpty(DatabaseFile) ? Database : DatabaseFile;
                    builder["User"] = User;
                    builder["Password"] = Password;
                    builder["Charset"] = "UTF8";
                    break;
            }
            return builder.ConnectionString;
        }
    }
}
