/*
 * Declares the contract for a view model behind a database connection form: editable connection
 * fields, choice lists for server and authentication type, recent entries, a connect command, and
 * per-field flags for the layout. Change notification and per-field validation come through the
 * standard INotifyPropertyChanged and IDataErrorInfo interfaces.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;

using Solrolin.Framework.WPF.Commands;
using Solrolin.Framework.WPF.ViewModels;

namespace Solrolin.Common.Database.ViewModels {

    public interface IConnectionViewModel : IViewModel, ICommandSink, INotifyPropertyChanged, IDataErrorInfo {

        #region properties

        string Server { get; set; }
        string Database { get; set; }
        string DatabaseFile { get; set; }
        string DatabasePath { get; set; }
        string User { get; set; }
        string Password { get; set; }

        EAuthenticationType AuthenticationType { get; set; }

        EServerType ServerType { get; set; }
        /// <summary>
        /// These two lists have only a getter, so callers can read or edit their items but cannot
        /// replace the list objects, unlike the recent lists below.
        /// </summary>
        IList<EServerType> ServerTypes { get; }
        IList<EAuthenticationType> AuthenticationTypes { get; }

        IList<string> RecentServers { get; set; } // used for combo-box-list
        IList<string> RecentDatabases { get; set; }

        ICommand Connect { get; set; } // command

        /* layout-process-variables */
        bool RequiresServerType { get; set; }
        /// <summary>
        /// Each flag has a setter, so the form's fields can be shown or hidden independently.
        /// </summary>
        bool RequiresServer { get; set; }
        bool RequiresDatabase { get; set; }
        bool RequiresDatabasePath { get; set; }
        bool RequiresDatabaseFile { get; set; }
        bool RequiresAuthenticationType { get; set; }
        bool RequiresUser { get; set; }
        bool RequiresPassword { get; set; }

        #endregion

        #region methods

        void SetConnectionData(IConnectionDataProvider connectionDataProvider);

        #endregion

	}

}
