/*
 * Describes settable database connection parameters (server, database name, file and path,
 * credentials, authentication and engine type), lists of recent servers and databases, and one
 * Requires flag for each parameter.
 */
namespace Solrolin.Common.Database
{
    using System.Collections.Generic;

    public interface IConnectionDataProvider
    {
        string Server { get; set; }

        string Database { get; set; }

        string DatabaseFile { get; set; }

        string DatabasePath { get; set; }

        string User { get; set; }

        string Password { get; set; }

        EAuthenticationType AuthenticationType { get; set; }

        EServerType ServerType { get; set;  }

        /// <summary>
        /// The two recent lists have no Requires flag.
        /// </summary>
        IList<string> RecentServers { get; set; }
        
        IList<string> RecentDatabases { get; set; }
        
        /// <summary>
        /// Each Requires flag matches the same-named property above; the interface itself enforces
        /// nothing.
        /// </summary>
        bool RequiresServerType { get; set; }

        bool RequiresServer { get; set; }
        
        bool RequiresDatabase { get; set; }
        
        bool RequiresDatabasePath { get; set; }
        
        bool RequiresDatabaseFile { get; set; }

        bool RequiresAuthenticationType { get; set; }
        
        bool RequiresUser { get; set; }
        
        bool RequiresPassword { get; set; }
    }
}
