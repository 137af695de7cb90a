/*
 * The view model of the docking content: the documents and the dockable contents that modules
 * register, shown by an AdDockingManager through the views their descriptors register here, and
 * the active document.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Solrolin.Framework.WPF.ViewModels;

namespace Solrolin.Common.Application.Docking.ViewModels
{
    public enum EAnchorStyle
    {
        None,
        Left,
        Top,
        Right,
        Bottom
    }

    /// <summary>
    /// Describes a document: the view model it shows and its view.
    /// </summary>
    public interface IDocumentDescriptor : IViewModelDescriptor
    {
        IViewModel ViewModel();
    }

    /// <summary>
    /// Describes a dockable content: the view model it shows, its view, whether it can be closed and
    /// where it docks.
    /// </summary>
    public interface IDockableDescriptor : IViewModelDescriptor
    {
        IViewModel ViewModel();

        bool IsClosable { get; }

        EAnchorStyle AnchorStyle { get; }
    }

    public interface IDockingViewModel : IViewModel
    {
        ObservableCollection<IViewModel> DocumentViewModels { get; }

        ObservableCollection<IDockableDescriptor> DockableDescriptors { get; }

        IViewModel ActiveDocumentViewModel { get; set; }

        void RegisterDocuments(IEnumerable<IDocumentDescriptor> descriptors);

        void RegisterDockables(IEnumerable<IDockableDescriptor> descriptors);
    }

    public class DockingViewModel : ViewModel, IDockingViewModel
    {
        private IViewModel _activeDocumentViewModel;

        public DockingViewModel()
        {
            DocumentViewModels = new ObservableCollection<IViewModel>();
            DockableDescriptors = new ObservableCollection<IDockableDescriptor>();
        }

        public ObservableCollection<IViewModel> DocumentViewModels { get; private set; }

        public ObservableCollection<IDockableDescriptor> DockableDescriptors { get; private set; }

        public IViewModel ActiveDocumentViewModel
        {
            get { return _activeDocumentViewModel; }
            set
            {
                if (!ReferenceEquals(_activeDocumentViewModel, value))
                {
                    _activeDocumentViewModel = value;
                    NotifyPropertyChanged("ActiveDocumentViewModel");
                }
            }
        }

        public void RegisterDocuments(IEnumerable<IDocumentDescriptor> descriptors)
        {
            foreach (var descriptor in descriptors)
            {
                RegisterDataTemplate(descriptor);
                var viewModel = descriptor.ViewModel();
                viewModel.Parent = this;
                DocumentViewModels.Add(viewModel);
            }
        }

        public void RegisterDockables(IEnumerable<IDockableDescriptor> descriptors)
        {
            foreach (var descriptor in descriptors)
            {
                RegisterDataTemplate(descriptor);
                DockableDescriptors.Add(descriptor);
            }
        }
    }
}
