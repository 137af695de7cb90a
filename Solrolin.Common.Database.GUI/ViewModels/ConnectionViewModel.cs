/*
 * Holds the connection settings behind a WPF connection form and works out which inputs that form
 * must ask for. Initialize fills the server-type and authentication-type lists from their enums
 * and hooks the default collection view of each list. When a view's current item changes,
 * SetServerType or SetAuthenticationType rebuilds the Requires flags. SetConnectionData copies
 * values and flags from a provider, then moves both views to the copied types. Of the properties,
 * only the Requires flags raise change notifications; the plain auto-properties do not.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;

namespace Solrolin.Common.Database.ViewModels
{
    public class ConnectionViewModel : Framework.WPF.ViewModels.ViewModel, IConnectionViewModel
    {
        private bool _requiresAuthenticationType;
        private bool _requiresDatabase;
        private bool _requiresDatabaseFile;
        private bool _requiresDatabasePath;
        private bool _requiresPassword;
        private bool _requiresServer;
        private bool _requiresServerType;
        private bool _requiresUser;
        /// <summary>
        /// Initialize creates both collection views, so SetConnectionData can only be called after
        /// construction without a null view.
        /// </summary>
        public ConnectionViewModel()
        {
            Initialize();
        }
        /// <summary>
        /// This is the default view that CollectionViewSource shares for ServerTypes, so a selector
        /// bound to that list moves this view's current item.
        /// </summary>
        private ICollectionView ServerTypesCollectionView { get; set; }
        private ICollectionView AuthenticationTypesCollectionView { get; set; }
        public void SetConnectionData(IConnectionDataProvider connectionDataProvider)
        {
            // A null provider leaves every current value and flag unchanged.
            if (connectionDataProvider == null)
                return;

            AuthenticationType = connectionDataProvider.AuthenticationType;
            Database = connectionDataProvider.Database;
            DatabaseFile = connectionDataProvider.DatabaseFile;
            DatabasePath = connectionDataProvider.DatabasePath;
            Password = connectionDataProvider.Password;
            RecentDatabases = connectionDataProvider.RecentDatabases;
            RecentServers = connectionDataProvider.RecentServers;
            Server = connectionDataProvider.Server;
            ServerType = connectionDataProvider.ServerType;
            User = connectionDataProvider.User;
            RequiresAuthenticationType = connectionDataProvider.RequiresAuthenticationType;
            RequiresDatabase = connectionDataProvider.RequiresDatabase;
            RequiresDatabaseFile = connectionDataProvider.RequiresDatabaseFile;
            RequiresDatabasePath = connectionDataProvider.RequiresDatabasePath;
            RequiresPassword = connectionDataProvider.RequiresPassword;
            RequiresServer = connectionDataProvider.RequiresServer;
            RequiresServerType = connectionDataProvider.RequiresServerType;
            RequiresUser = connectionDataProvider.RequiresUser;

            // Moving the view raises CurrentChanged, but ServerType already equals the moved-to
            // item, so the handler skips SetServerType and the provider's Requires flags stay as
            // copied.
            ServerTypesCollectionView.MoveCurrentTo(ServerType);
            AuthenticationTypesCollectionView.MoveCurrentTo(AuthenticationType);
        }
        public String Server { get; set; }
        public String Database { get; set; }
        public String DatabaseFile { get; set; }
        public String DatabasePath { get; set; }
        public String User { get; set; }
        public String Password { get; set; }
        public EAuthenticationType AuthenticationType { get; set; }
        public EServerType ServerType { get; set; }
        public IList<EServerType> ServerTypes { get; private set; }
        public IList<EAuthenticationType> AuthenticationTypes { get; private set; }
        public IList<String> RecentServers { get; set; }
        public IList<String> RecentDatabases { get; set; }
        public ICommand Connect { get; set; }
        /// <summary>
        /// Each Requires setter notifies only on a real change, so assigning the same value raises
        /// no PropertyChanged.
        /// </summary>
        public bool RequiresServerType
        {
            get { return _requiresServerType; }
            set
            {
                if (_requiresServerType != value)
                {
                    _requiresServerType = value;
                    NotifyPropertyChanged("RequiresServerType");
                }
            }
        }
        public bool RequiresServer
        {
            get { return _requiresServer; }
            set
            {
                if (_requiresServer != value)
                {
                    _requiresServer = value;
                    NotifyPropertyChanged("RequiresServer");
                }
            }
        }
        public bool RequiresDatabase
        {
            get { return _requiresDatabase; }
            set
            {
                if (_requiresDatabase != value)
                {
                    _requiresDatabase = value;
                    NotifyPropertyChanged("RequiresDatabase");
                }
            }
        }
        public bool RequiresDatabasePath
        {
            get { return _requiresDatabasePath; }
            set
            {
                if (_requiresDatabasePath != value)
                {
                    _requiresDatabasePath = value;
                    NotifyPropertyChanged("RequiresDatabasePath");
                }
            }
        }
        public bool RequiresDatabaseFile
        {
            get { return _requiresDatabaseFile; }
            set
            {
                if (_requiresDatabaseFile != value)
                {
                    _requiresDatabaseFile = value;
                    NotifyPropertyChanged("RequiresDatabaseFile");
                }
            }
        }
        public bool RequiresAuthenticationType
        {
            get { return _requiresAuthenticationType; }
            set
            {
                if (_requiresAuthenticationType != value)
                {
                    _requiresAuthenticationType = value;
                    NotifyPropertyChanged("RequiresAuthenticationType");
                }
            }
        }
        public bool RequiresUser
        {
            get { return _requiresUser; }
            set
            {
                if (_requiresUser != value)
                {
                    _requiresUser = value;
                    NotifyPropertyChanged("RequiresUser");
                }
            }
        }
        public bool RequiresPassword
        {
            get { return _requiresPassword; }
            set
            {
                if (_requiresPassword != value)
                {
                    _requiresPassword = value;
                    NotifyPropertyChanged("RequiresPassword");
                }
            }
        }
        private void Initialize()
        {
            Server = String.Empty;
            Database = String.Empty;
            User = null;
            Password = null;
            AuthenticationType = EAuthenticationType.WindowsAuthentication;
            // These defaults are assigned directly without SetServerType, so all Requires flags
            // start false until a provider or a selection change sets them.
            ServerType = EServerType.SQLServer2005;
            ServerTypes = Enum.GetValues(typeof(EServerType)).Cast<EServerType>().ToList();
            ServerTypesCollectionView = CollectionViewSource.GetDefaultView(ServerTypes);
            // The comparison stops the handler from recomputing flags when the view only catches
            // up with a ServerType that is already set.
            ServerTypesCollectionView.CurrentChanged += (sender, e) => {
                var serverType = (EServerType)ServerTypesCollectionView.CurrentItem;
                if (ServerType != serverType)
                    SetServerType(serverType, AuthenticationType);
            };
            // The list holds every value of EAuthenticationType in enum declaration order, and the
            // view's CurrentChanged handler below mirrors the server-type one.
            AuthenticationTypes = Enum.GetValues(typeof(EAuthenticationType)).Cast<EAuthenticationType>().ToList();
            AuthenticationTypesCollectionView = CollectionViewSource.GetDefaultView(AuthenticationTypes);
            AuthenticationTypesCollectionView.CurrentChanged += (sender, e) => {
                var authenticationType = (EAuthenticationType)AuthenticationTypesCollectionView.CurrentItem;
                if (AuthenticationType != authenticationType)
                    SetAuthenticationType(authenticationType);
            };
        }
        /// <summary>
        /// Rebuilds the visible-field flags for a server type. For SQLServer2005 with
        /// DatabaseAuthentication, the result is: authentication type, database, database path,
        /// server, user and password required; database file not required. Any other server type
        /// needs only a database file. RequiresServerType is never touched here.
        /// </summary>
        private void SetServerType(EServerType serverType, EAuthenticationType authenticationType)
        {
            ServerType = serverType;
            // Clearing first keeps flags from the previous server type from lingering, because the
            // branches below only set flags to true.
            RequiresAuthenticationType = false;
            RequiresDatabase = false;
            RequiresDatabaseFile = false;
            RequiresDatabasePath = false;
            RequiresPassword = false;
            RequiresServer = false;
            RequiresUser = false;
            
            if (serverType == EServerType.SQLServer2008 || serverType == EServerType.SQLServer2005)
            {
                RequiresAuthenticationType = true;
                RequiresDatabase = true;
                RequiresDatabasePath = true;
                RequiresServer = true;
                // Reapplying the current authentication type sets the user and password flags,
                // which were cleared just above.
                SetAuthenticationType(authenticationType);
            }
            else
                RequiresDatabaseFile = true;
        }
        /// <summary>
        /// Only DatabaseAuthentication needs a user and password. For any other value, both flags
        /// end up false because they are reset before the check.
        /// </summary>
        private void SetAuthenticationType(EAuthenticationType authenticationType)
        {
            AuthenticationType = authenticationType;
            RequiresPassword = false;
            RequiresUser = false;
            
            if (authenticationType == EAuthenticationType.DatabaseAuthentication)
            {
                RequiresPassword = true;
                RequiresUser = true;
            }
        }
    }
}
