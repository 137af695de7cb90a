/*
 * Code-behind for the ribbon view that only builds its XAML content; its load and unload handlers
 * have empty bodies, so the view adds no behaviour when entering or leaving the tree.
 */
using System.Windows;
using System.Windows.Controls;

namespace Solrolin.Common.Application.Ribbon.Views
{
    /// <summary>
    /// Interaction logic for RibbonView.xaml
    /// </summary>
    public partial class RibbonView
    {
        #region Constructors

        public RibbonView()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Event handling

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Internal rather than private, so other code in this assembly can attach or call it.
        /// </summary>
        internal void OnUnloaded(object sender, RoutedEventArgs e)
        {
        }
        #endregion
    }
}
