/*
 * Backs the database ribbon group: it follows the connected state through the manager's Connected
 * and Disconnected events and offers connect and disconnect commands enabled by that state.
 * Connect puts a connection view model in SubViewModel; that model's own command runs an
 * IConnectCommand with the entered values, copies server and database back from the manager and
 * clears SubViewModel. Disconnect runs an IDisconnectCommand and clears server and database.
 */
using System;
using System.Windows.Input;
using Solrolin.Common.Database.Commands;
using Solrolin.Framework.WPF.Commands;

namespace Solrolin.Common.Database.ViewModels
{
    public class DatabaseRibbonContentViewModel : Framework.WPF.ViewModels.ViewModel, IDatabaseRibbonContentViewModel
    {
        private String _database;
        private Boolean _isConnected;
        private String _server;
        public DatabaseRibbonContentViewModel(IDatabaseManager databaseManager)
        {
            DatabaseManager = databaseManager;
            // IsConnected changes only through these events, never directly in Connect or
            // Disconnect.
            DatabaseManager.Connected += (sender, args) => IsConnected = true;
            DatabaseManager.Disconnected += (sender, args) => IsConnected = false;
        }
        public IDatabaseManager DatabaseManager { get; private set; }
        public ICommand ConnectCommand
        {
            get
            {
                // A new command is built on each read; its can-execute test reads IsConnected when
                // asked, not when built.
                return new DelegateCommand(Connect, () => !IsConnected);
            }
        }
        public ICommand DisconnectCommand
        {
            get
            {
                return new DelegateCommand(Disconnect, () => IsConnected);
            }
        }
        public bool IsConnected {
            get { return _isConnected; }
            private set
            {
                if (_isConnected != value)
                {
                    _isConnected = value;
                    NotifyPropertyChanged("IsConnected");
                }
            }
        }
        public String Server
        {
            get { return _server; }
            private set
            {
                if (_server != value)
                {
                    _server = value;
                    NotifyPropertyChanged("Server");
                }
            }
        }
        public String Database
        {
            get { return _database; }
            private set
            {
                if (_database != value)
                {
                    _database = value;
                    NotifyPropertyChanged("Database");
                }
            }
        }
        private void Connect()
        {
            var connectionViewModel = CreateViewModel<IConnectionViewModel>();
            // This runs only when the dialog's Connect command fires, and reads the values entered
            // by then.
            connectionViewModel.Connect = new DelegateCommand(() => {

                var command = CommandFactory.CreateCommand<IConnectCommand>();
                command.Server = connectionViewModel.Server;
                command.Database = connectionViewModel.Database;
                command.User = connectionViewModel.User;
                command.Password = connectionViewModel.Password;
                command.Execute();

                // The shown values come from the manager, not from the entries; if Execute throws,
                // these and SubViewModel stay as they were.
                Server = DatabaseManager.Server;
                Database = DatabaseManager.Database;
                SubViewModel = null;

            });
            // Set last, after the command is attached, so the view receives a complete connection
            // view model.
            SubViewModel = connectionViewModel;
        }
        private void Disconnect()
        {
            var command = CommandFactory.CreateCommand<IDisconnectCommand>();
            command.Execute();
            Server = null;
            Database = null;
        }
    }
}
