namespace Solrolin.Common.Application.MainWindow.Views
{
    /// <summary>
    /// Shows the content view model of its main window model through the model's data templates.
    /// </summary>
    public partial class MainWindow
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
