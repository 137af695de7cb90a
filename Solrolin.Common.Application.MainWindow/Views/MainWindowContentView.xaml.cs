namespace Solrolin.Common.Application.MainWindow.Views
{
    /// <summary>
    /// Lays out the header, the footer and the left, main and right panes of the main window content.
    /// </summary>
    public partial class MainWindowContentView
    {
        public MainWindowContentView()
        {
            InitializeComponent();
        }
    }
}
