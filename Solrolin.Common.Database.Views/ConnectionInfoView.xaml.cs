/*
 * WPF user control code-behind whose only logic is loading the layout declared in its XAML.
 */
namespace Solrolin.Common.Database.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ConnectionInfoView.xaml
    /// </summary>
    public partial class ConnectionInfoView : UserControl
    {
        public ConnectionInfoView()
        {
            // Without this call the XAML-defined content is never built, so the control would
            // render empty.
            this.InitializeComponent();
        }
    }
}
