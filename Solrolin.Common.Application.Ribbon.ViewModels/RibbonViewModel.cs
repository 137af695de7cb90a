/*
 * The view model of the ribbon: one tab for each tab descriptor that modules register, shown
 * through the descriptor's view.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Solrolin.Framework.WPF.ViewModels;

namespace Solrolin.Common.Application.Ribbon.ViewModels {
  public interface IRibbonViewModel : IViewModel {
    ObservableCollection<IRibbonTabViewModel> TabDataCollection { get; }

    void RegisterRibbonTabs(IEnumerable<IRibbonTabDescriptor> descriptors);
  }

  public class RibbonViewModel : ViewModel, IRibbonViewModel {
    public RibbonViewModel() {
      TabDataCollection = new ObservableCollection<IRibbonTabViewModel>();
    }

    public ObservableCollection<IRibbonTabViewModel> TabDataCollection { get; private set; }

    /// <summary>
    /// Each descriptor yields one new tab, added in descriptor order; its data template is
    /// registered first, and the tab's groups are registered before the tab enters the collection,
    /// so observers of TabDataCollection see it already filled.
    /// </summary>
    public void RegisterRibbonTabs(IEnumerable<IRibbonTabDescriptor> descriptors) {
      foreach (var descriptor in descriptors) {
        RegisterDataTemplate(descriptor);
        // Key and header are copied once from the descriptor; Parent links the tab back to this
        // ribbon.
        var tab = new RibbonTabViewModel { Key = descriptor.Key, Header = descriptor.Header, Parent = this };
        tab.RegisterRibbonGroups(descriptor.RibbonGroupDescriptors);
        TabDataCollection.Add(tab);
      }
    }
  }
}
