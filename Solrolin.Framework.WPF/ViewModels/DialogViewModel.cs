/*
 * Shows a view model in the application's dialog window ("Framework.WPF.DialogWindow") as its sub
 * view model, through the dialog views registered on this view model.
 */
using System.Windows;
using Microsoft.Practices.ServiceLocation;

namespace Solrolin.Framework.WPF.ViewModels
{
    public interface IDialogViewModel
    {
        /// <summary>Shows the view model in a dialog until the dialog is closed.</summary>
        bool? ShowDialog(IViewModel viewModel);

        /// <summary>Closes the dialog shown.</summary>
        void Close();
    }

    public class DialogViewModel : ViewModel, IDialogViewModel
    {
        private Window _window;

        public bool? ShowDialog(IViewModel viewModel)
        {
            DisplayName = viewModel.DisplayName;
            SubViewModel = viewModel;
            _window = ServiceLocator.Current.GetInstance<Window>("Framework.WPF.DialogWindow");
            _window.DataContext = this;
            try
            {
                return _window.ShowDialog();
            }
            finally
            {
                _window = null;
                SubViewModel = null;
            }
        }

        public void Close()
        {
            if (_window != null)
                _window.Close();
        }
    }
}
