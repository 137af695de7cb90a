namespace Solrolin.Common.Database.Views
{
    using System.ComponentModel;
    using System.Windows;
    using Microsoft.Practices.ServiceLocation;
    using Solrolin.Framework.WPF.ViewModels;

    /// <summary>
    /// The ribbon group of the database: connect, disconnect, and the server and database connected
    /// to. The sub view model the group's view model sets, the connection view model, is shown in the
    /// framework's dialog until the view model resets it.
    /// </summary>
    public partial class DatabaseRibbonContentView
    {
        private IDialogViewModel _dialog;

        public DatabaseRibbonContentView()
        {
            this.InitializeComponent();
            this.DataContextChanged += (sender, e) =>
            {
                var viewModel = e.NewValue as INotifyPropertyChanged;
                if (viewModel != null)
                    viewModel.PropertyChanged += this.OnViewModelPropertyChanged;
            };
        }

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var viewModel = (IViewModel)sender;
            if (e.PropertyName != "SubViewModel")
                return;

            if (viewModel.SubViewModel == null)
            {
                if (_dialog != null)
                    _dialog.Close();
                return;
            }

            _dialog = ServiceLocator.Current.GetInstance<IDialogViewModel>("Framework.WPF.DialogViewModel");
            var subViewModel = viewModel.SubViewModel;
            _dialog.ShowDialog(subViewModel);
            _dialog = null;
            // A dialog the user cancelled leaves the sub view model to reset.
            if (viewModel.SubViewModel == subViewModel)
                viewModel.SubViewModel = null;
        }
    }
}
