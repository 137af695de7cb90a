namespace Solrolin.Common.Application.Docking.Views
{
    /// <summary>
    /// Shows the docking view model through an AdDockingManager bound to it.
    /// </summary>
    public partial class DockingView
    {
        public DockingView()
        {
            InitializeComponent();
        }
    }
}
