/*
 * The view model of a ribbon tab: its key and header, and the view models of its groups, each
 * shown through the view of its group descriptor.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Solrolin.Framework.WPF.ViewModels;

namespace Solrolin.Common.Application.Ribbon.ViewModels {
  public class RibbonTabViewModel : ViewModel, IRibbonTabViewModel {
    public RibbonTabViewModel() {
      GroupDataCollection = new ObservableCollection<IRibbonGroupViewModel>();
    }

    public string Key { get; set; }

    public string Header { get; set; }

    /// <summary>
    /// A tab that a module registers belongs to no contextual tab group.
    /// </summary>
    public string ContextualTabGroupHeader { get; }

    public bool IsSelected { get; set; }

    public ObservableCollection<IRibbonGroupViewModel> GroupDataCollection { get; private set; }

    public void RegisterRibbonGroups(IEnumerable<IRibbonGroupDescriptor> groupDescriptors) {
      foreach (var descriptor in groupDescriptors) {
        RegisterDataTemplate(descriptor);
        GroupDataCollection.Add(CreateViewModel<IRibbonGroupViewModel>(descriptor.ViewModelType));
      }
    }
  }
}
