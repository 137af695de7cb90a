namespace Solrolin.Common.Application.MainWindow.Views
{
    /// <summary>
    /// Shows the sub view model of a dialog view model through the dialog views registered on it.
    /// </summary>
    public partial class DialogWindow
    {
        public DialogWindow()
        {
            InitializeComponent();
        }
    }
}
