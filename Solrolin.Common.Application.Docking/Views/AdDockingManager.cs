/*
 * Mirrors view-model collections into AvalonDock panes: each item of the bindable
 * DocumentViewModels collection is wrapped in a DocumentView held in a private DocumentViews
 * collection, which AvalonDock uses as its documents source. Each IDockableDescriptor yields a
 * DockableView shown at a converted anchor, and the view is later found again through its Tag.
 * Removing a DocumentView from DocumentViews removes its view model from DocumentViewModels, and
 * ActiveDocumentViewModel and ActiveDocument follow each other. Equality checks on both sides keep
 * each of these two-way updates from looping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using AvalonDock;
using Solrolin.Common.Application.Docking.ViewModels;
using Solrolin.Framework.WPF.ViewModels;

namespace Solrolin.Common.Application.Docking.Views
{
	public class AdDockingManager : DockingManager
	{
		/// <summary>
		/// The three dependency property fields are declared at the bottom of the class but are
		/// assigned here, each with a callback that forwards to an instance handler.
		/// </summary>
		static AdDockingManager()
		{
			s_documentViewModelsProperty = DependencyProperty.Register("DocumentViewModels", typeof(ObservableCollection<IViewModel>), typeof(AdDockingManager), new PropertyMetadata(OnDocumentViewModelsChanged));
			s_dockableDescriptorsProperty = DependencyProperty.Register("DockableDescriptors", typeof(ObservableCollection<IDockableDescriptor>), typeof(AdDockingManager), new PropertyMetadata(OnDockableDescriptorsChanged));
			s_activeDocumentViewModelProperty = DependencyProperty.Register("ActiveDocumentViewModel", typeof(IViewModel), typeof(AdDockingManager), new PropertyMetadata(OnActiveViewModelChanged));
		}

		/// <summary>
		/// DocumentViews is subscribed to and set as DocumentsSource before any view model arrives,
		/// so every later DocumentView both reaches AvalonDock and is watched for removal.
		/// </summary>
		public AdDockingManager()
		{
			this.DocumentViews = new ObservableCollection<DocumentView>();
			this.DocumentViews.CollectionChanged += OnDocumentViewsCollectionChanged;
			this.DocumentsSource = this.DocumentViews;
		}

		public ObservableCollection<IViewModel> DocumentViewModels
		{
			get
			{
				return (ObservableCollection<IViewModel>)GetValue(s_documentViewModelsProperty);
			}
			set
			{
				SetValue(s_documentViewModelsProperty, value);
			}
		}

		public ObservableCollection<IDockableDescriptor> DockableDescriptors
		{
			get
			{
				return (ObservableCollection<IDockableDescriptor>)GetValue(s_dockableDescriptorsProperty);
			}
			set
			{
				SetValue(s_dockableDescriptorsProperty, value);
			}
		}

		public IViewModel ActiveDocumentViewModel
		{
			get
			{
				return (IViewModel)GetValue(s_activeDocumentViewModelProperty);
			}
			set
			{
				SetValue(s_activeDocumentViewModelProperty, value);
			}
		}

		private ObservableCollection<DocumentView> DocumentViews { get; set; }

		protected override void OnActiveDocumentChanged(DependencyPropertyChangedEventArgs e)
		{
			base.OnActiveDocumentChanged(e);

			DocumentView documentView = (DocumentView)e.NewValue;
			// A null new document leaves ActiveDocumentViewModel as it was; the inequality check
			// stops the property callback from pushing the same value back into ActiveDocument.
			if (documentView != null && ActiveDocumentViewModel != documentView.ViewModel)
			{
				ActiveDocumentViewModel = documentView.ViewModel;
			}
		}

		#region WPF PropertyChange Event Handler

		private static void OnDocumentViewModelsChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			((AdDockingManager)obj).OnDocumentViewModelsChanged((ObservableCollection<IViewModel>)e.OldValue, (ObservableCollection<IViewModel>)e.NewValue);
		}

		private static void OnDockableDescriptorsChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			((AdDockingManager)obj).OnDockableDescriptorsChanged((ObservableCollection<IDockableDescriptor>)e.OldValue, (ObservableCollection<IDockableDescriptor>)e.NewValue);
		}

		private static void OnActiveViewModelChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			((AdDockingManager)obj).OnActiveViewModelChanged((IViewModel)e.NewValue);
		}

		#endregion

		#region Custom PropertyChange Event Handler

		/// <summary>
		/// The handler is detached before Clear, and Clear raises Reset rather than Remove, so the
		/// old collection keeps its items while its views are dropped.
		/// </summary>
		private void OnDocumentViewModelsChanged(ObservableCollection<IViewModel> oldViewModels, ObservableCollection<IViewModel> newViewModels)
		{
			// Unregister the event for data changes and close the documents of the old collection
			if (oldViewModels != null)
			{
				oldViewModels.CollectionChanged -= OnDocumentViewModelsCollectionChanged;
				this.DocumentViews.Clear();
			}

			// Register the event for data changes
			if (newViewModels != null)
			{
				newViewModels.CollectionChanged += OnDocumentViewModelsCollectionChanged;
				OnDocumentViewModelsAdded(newViewModels);
			}
		}

		/// <summary>
		/// Only the subscription moves to the new collection; dockable views created from the old
		/// descriptors are not closed here.
		/// </summary>
		private void OnDockableDescriptorsChanged(ObservableCollection<IDockableDescriptor> oldDescriptors, ObservableCollection<IDockableDescriptor> newDescriptors)
		{
			// Unregister the event for data changes
			if (oldDescriptors != null)
			{
				oldDescriptors.CollectionChanged -= OnDockableDescriptorsCollectionChanged;
			}

			// Register the event for data changes
			if (newDescriptors != null)
			{
				newDescriptors.CollectionChanged += OnDockableDescriptorsCollectionChanged;
				OnDockableDescriptorsAdded(newDescriptors);
			}
		}

		private void OnActiveViewModelChanged(IViewModel newViewModel)
		{
			// When no view holds the new view model, FirstOrDefault yields null and ActiveDocument
			// is cleared.
			DocumentView documentView = this.DocumentViews.Where(dv => dv.ViewModel == newViewModel).FirstOrDefault();
			if (this.ActiveDocument != documentView)
			{
				this.ActiveDocument = documentView;
			}
		}

		#endregion

		#region Collection Changed

		private void OnDocumentViewModelsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					OnDocumentViewModelsAdded(e.NewItems.Cast<IViewModel>());
					break;
				case NotifyCollectionChangedAction.Remove:
					OnDocumentViewModelsRemoved(e.OldItems.Cast<IViewModel>());
					break;
				case NotifyCollectionChangedAction.Reset:
					// A Reset only removes views: it compares the current views with the current
					// collection. With views for A, B and C and a collection reset to just B, the
					// views for A and C go. ToList takes a copy first because the removal changes
					// DocumentViews.
					OnDocumentViewModelsRemoved(this.DocumentViews.Select(dv => dv.ViewModel).Except(this.DocumentViewModels).ToList());
					break;
				default:
					break;
			}
		}

		private void OnDockableDescriptorsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					OnDockableDescriptorsAdded(e.NewItems.Cast<IDockableDescriptor>());
					break;
				case NotifyCollectionChangedAction.Remove:
					OnDockableDescriptorsRemoved(e.OldItems.Cast<IDockableDescriptor>());
					break;
				case NotifyCollectionChangedAction.Reset:
					// Descriptors are taken back from the Tag set on each DockableView, and any
					// that are no longer in DockableDescriptors have their views closed.
					OnDockableDescriptorsRemoved(this.DockableContents.Select(c => c.Tag).OfType<IDockableDescriptor>().Except(this.DockableDescriptors).ToList());
					break;
				default:
					break;
			}
		}

		#endregion

		#region Collection Changed Event Handler

		private void OnDocumentViewModelsAdded(IEnumerable<IViewModel> addedViewModels)
		{
			// Add
			foreach (var viewModel in addedViewModels)
			{
				// DataContext is copied from the manager once, when the view is created, and
				// documents may not float.
				DocumentView documentView = new DocumentView()
				{
					ViewModel = viewModel,
					Title = viewModel.DisplayName,
					IsFloatingAllowed = false,
					DataContext = this.DataContext
				};
				DocumentViews.Add(documentView);
			}
		}

		private void OnDockableDescriptorsAdded(IEnumerable<IDockableDescriptor> descriptors)
		{
			// Add
			foreach (var descriptor in descriptors)
			{
				// The descriptor supplies the view model through a method call, and that view
				// model provides the pane's name, title and icon.
				IViewModel viewModel = descriptor.ViewModel();

				DockableView dockableView = new DockableView()
				{
					Name = viewModel.Name,
					Title = viewModel.DisplayName,
					Icon = viewModel.Icon,
					ViewModel = viewModel,
					Tag = descriptor,
					DataContext = this.DataContext,
					DockableStyle = DockableStyle.DockableToBorders | DockableStyle.Floating | DockableStyle.AutoHide | DockableStyle.LeftBorder | DockableStyle.BottomBorder,
					IsCloseable = descriptor.IsClosable
				};

				// Tag keeps the descriptor so that removal can find this view among
				// DockableContents.
				dockableView.Show(this, ConvertAnchorStyle(descriptor.AnchorStyle));
			}
		}

		// Convert the EAnchorStyle to the AvalonDock AnchorStyle
		private static AnchorStyle ConvertAnchorStyle(EAnchorStyle anchorStyle)
		{
			// Any value not listed below falls through to Bottom.
			switch (anchorStyle)
			{
				case EAnchorStyle.Right:
					return AnchorStyle.Right;
				case EAnchorStyle.Top:
					return AnchorStyle.Top;
				case EAnchorStyle.None:
					return AnchorStyle.None;
				case EAnchorStyle.Bottom:
					return AnchorStyle.Bottom;
				case EAnchorStyle.Left:
					return AnchorStyle.Left;
			}

			return AnchorStyle.Bottom;
		}

		/// <summary>
		/// Each removed view model is paired with every view and only matching pairs are kept. The
		/// list is copied so that removing views inside ForEach does not change the sequence being
		/// read.
		/// </summary>
		private void OnDocumentViewModelsRemoved(IEnumerable<IViewModel> removedViewModels)
		{
			// Remove
			removedViewModels.SelectMany(r => this.DocumentViews, (r, c) => new { r, c })
				.Where(c => c.c.ViewModel == c.r)
				.Select(c => c.c)
				.ToList()
				.ForEach(c =>
				{
					// Disposal runs before the view leaves DocumentViews, which then removes its
					// view model from DocumentViewModels; by that time the view model is already
					// gone, so nothing is removed twice.
					if (c is IDisposable)
					{
						((IDisposable)c).Dispose();
					}

					this.DocumentViews.Remove(c);
				});
		}

		/// <summary>
		/// The lambda given to All always returns true, so All walks the whole lazy query and
		/// closes every view whose Tag matches a removed descriptor.
		/// </summary>
		private void OnDockableDescriptorsRemoved(IEnumerable<IDockableDescriptor> removedDescriptors)
		{
			// Remove
			removedDescriptors.SelectMany(r => this.DockableContents.Cast<DockableView>(), (r, c) => new { r, c })
				.Where(c => c.c.Tag == c.r)
				.Select(c => c.c).All(c => { c.Close(); return true; });
		}


		/// <summary>
		/// Only Remove is handled, so the Reset raised by Clear leaves DocumentViewModels
		/// unchanged. Removing the view model here calls the view-model handler again, but that
		/// finds no view because this one has already gone.
		/// </summary>
		private void OnDocumentViewsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.Action == NotifyCollectionChangedAction.Remove)
			{
				foreach (var documentView in e.OldItems.Cast<DocumentView>())
				{
					this.DocumentViewModels.Remove(documentView.ViewModel);
				}
			}
		}

		#endregion

		#region Fields

		private static readonly DependencyProperty s_documentViewModelsProperty;
		private static readonly DependencyProperty s_dockableDescriptorsProperty;
		private static readonly DependencyProperty s_activeDocumentViewModelProperty;

		#endregion
	}
}
