namespace Solrolin.Common.Application.Ribbon.ViewModels {
  using Solrolin.Framework.WPF.ViewModels;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;

  /// <summary>
  /// The <see cref="IRibbonTabViewModel"/> encapsulate a RibbonTab component of the ribbon.
  /// </summary>
  public interface IRibbonTabViewModel : IViewModel {

    /// <summary>
    /// Key identifying this <see cref="IRibbonTabViewModel"/>.
    /// </summary>
    string Key { get; set; }

    /// <summary>
    /// Header of the <see cref="IRibbonTabViewModel"/>.
    /// </summary>
    string Header { get; set; }

    /// <summary>
    /// Header of the ribbon's contextual tab group (RibbonContextualTabGroup).
    /// </summary>
    string ContextualTabGroupHeader { get; }
    
    /// <summary>
    /// Value indicating whether this <see cref="IRibbonTabViewModel"/> is selected.
    /// </summary>
    bool IsSelected { get; set; }

    /// <summary>
    /// Returns a collection of <see cref="IRibbonGroupViewModel"/> objects.
    /// </summary>
    ObservableCollection<IRibbonGroupViewModel> GroupDataCollection { get; }

    /// <summary>
    /// Registers all RibbonGroups according to the given descriptors.
    /// </summary>
    void RegisterRibbonGroups(IEnumerable<IRibbonGroupDescriptor> groupDescriptors);
  }
}
