/*
 * Groups five view models, named for the header, footer, left, main and right panes, as properties
 * that can each be set on their own.
 */
using Solrolin.Framework.WPF.ViewModels;
using Solrolin.Framework.WPF.Commands;
using System.Windows;

namespace Solrolin.Common.Application.MainWindow.ViewModels
{
    public class MainWindowContentViewModel : ViewModel, IMainWindowContentViewModel
    {
        /// <summary>
        /// Each pane property stays null until something assigns it, since nothing in this class
        /// sets one.
        /// </summary>
        public IViewModel Header { get; set; }
        public IViewModel Footer { get; set; }
        public IViewModel LeftPane { get; set; }
        public IViewModel MainPane { get; set; }
        public IViewModel RightPane { get; set; }
    }
}
