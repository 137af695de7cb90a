/*
 * Contract of the database ribbon group: commands to connect and disconnect, and read-only
 * connection state whose changes reach the view through INotifyPropertyChanged.
 */
using System.ComponentModel;
using System.Windows.Input;

using Solrolin.Common.Application.Ribbon.ViewModels;
using Solrolin.Framework.WPF.Commands;
using Solrolin.Framework.WPF.ViewModels;

namespace Solrolin.Common.Database.ViewModels {

    public interface IDatabaseRibbonContentViewModel : IViewModel, IRibbonGroupViewModel, ICommandSink, INotifyPropertyChanged, IDataErrorInfo {

        ICommand ConnectCommand { get; }

        ICommand DisconnectCommand { get; }

        // states

        bool IsConnected { get; }

        string Server { get; }

        string Database { get; }

    }

}
