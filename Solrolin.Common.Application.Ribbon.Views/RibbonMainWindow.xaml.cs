/*
 * Sets up the ribbon main window so that its text uses display-mode formatting and, once loaded,
 * its Win32 composition target draws with software rendering instead of the GPU.
 */
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace Solrolin.Common.Application.Ribbon.Views
{
    /// <summary>
    /// Interaction logic for RibbonMainWindow.xaml
    /// </summary>
    public partial class RibbonMainWindow
    {
        public RibbonMainWindow()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(OnLoaded);

            TextOptions.SetTextFormattingMode(this, TextFormattingMode.Display);
        }

        void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Done in Loaded because a window has no HwndSource until it is shown; the cast
            // expects a Win32-hosted window.
            HwndSource source = (HwndSource) PresentationSource.FromVisual(this);
            HwndTarget target = source.CompositionTarget;
            
            target.RenderMode = RenderMode.SoftwareOnly;
        }
    }
}
