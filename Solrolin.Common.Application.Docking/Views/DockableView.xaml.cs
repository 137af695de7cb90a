/*
 * AvalonDock dockable pane that keeps its view model in a dependency property; the constructor
 * sets HideOnClose, so closing the pane hides it.
 */
using Solrolin.Framework.WPF.ViewModels;
using AvalonDock;
using System.Windows;

namespace Solrolin.Common.Application.Docking.Views
{
	public partial class DockableView : DockableContent
	{
		private static readonly DependencyProperty ViewModelProperty;

		static DockableView()
		{
			ViewModelProperty = DependencyProperty.Register("ViewModel", typeof(IViewModel), typeof(DockableView));
		}

		public DockableView()
		{
			InitializeComponent();
			this.HideOnClose = true;
		}

		public IViewModel ViewModel
		{
			get
			{
				return (IViewModel)this.GetValue(ViewModelProperty);
			}
			set
			{
				this.SetValue(ViewModelProperty, value);
			}
		}
	}
}
