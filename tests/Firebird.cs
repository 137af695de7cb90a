/*
 * Supplies the settings shared by the database tests. Server, user and password come from
 * environment variables, with local defaults. The configuration files, the model folder and the
 * description file are paths under the Data folder of the test output. NewDatabase names a new
 * database file on each call.
 */
using System;
using System.IO;

namespace Solrolin.Tests
{
    /// <summary>
    /// The Firebird server of the tests, from the settings FIREBIRD_SERVER, FIREBIRD_USER,
    /// FIREBIRD_PASSWORD and FIREBIRD_DATA (the folder of the test databases on the server).
    /// </summary>
    public static class Firebird
    {
        public static readonly string Server = Setting("FIREBIRD_SERVER", "localhost");
        public static readonly string User = Setting("FIREBIRD_USER", "SYSDBA");
        public static readonly string Password = Setting("FIREBIRD_PASSWORD", "masterkey");
        public static readonly string Configuration = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "hibernate.cfg.xml");
        public static readonly string ConnectConfiguration = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "connect.cfg.xml");
        public static readonly string Model = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
        public static readonly string[] Descriptions = { Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Folders.bo.xml") };

        public static string NewDatabase()
        {
            // A GUID in "N" format, 32 hex digits with no hyphens, makes each name distinct. The
            // file sits in FIREBIRD_DATA, or in the temporary folder when that variable is unset.
            return Path.Combine(Setting("FIREBIRD_DATA", Path.GetTempPath()), "solrolin-" + Guid.NewGuid().ToString("N") + ".fdb");
        }

        private static string Setting(string name, string fallback)
        {
            return Environment.GetEnvironmentVariable(name) ?? fallback;
        }
    }
}
