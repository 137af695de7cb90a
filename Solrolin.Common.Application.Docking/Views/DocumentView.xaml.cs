/*
 * AvalonDock document pane that keeps the view model AdDockingManager uses to match panes to view
 * models in a dependency property; the constructor makes it focusable.
 */
using AvalonDock;
using System.Windows;
using Solrolin.Framework.WPF.ViewModels;

namespace Solrolin.Common.Application.Docking.Views
{
	public partial class DocumentView : DocumentContent
	{
		private static readonly DependencyProperty ViewModelProperty;

		static DocumentView()
		{
			ViewModelProperty = DependencyProperty.Register("ViewModel", typeof(IViewModel), typeof(DocumentView));
		}

		public DocumentView()
		{
			InitializeComponent();
			this.Focusable = true;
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
