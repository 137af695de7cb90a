/*
 * Default splash content: a user control whose progress bar binds minimum, maximum and current
 * progress to the window's LoadProgressWrapper DataContext.
 */
using System.Windows;
using System.Windows.Controls;

namespace Solrolin.Framework.WPF.SplashScreen
{
    /// <summary>
    /// Interaction logic for WPFSplashScreenContent.xaml
    /// </summary>
    public partial class WPFSplashScreenContent : UserControl
    {
        public WPFSplashScreenContent()
        {
            InitializeComponent();
        }

        private void OnUnloading(object sender, RoutedEventArgs e)
        {
        }
    }
}
