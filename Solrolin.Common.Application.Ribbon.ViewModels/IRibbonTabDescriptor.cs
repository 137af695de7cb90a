using System.Collections.Generic;
using Solrolin.Framework.WPF.ViewModels;

namespace Solrolin.Common.Application.Ribbon.ViewModels {
  /// <summary>
  /// Provides API to create a ribbon tab control (e. g. RibbonTab), which acts
  /// as an container for ribbon group controls (in total: representing one tab page of the ribbon control).
  /// </summary>
  public interface IRibbonTabDescriptor : IRibbonDescriptor, IViewModelDescriptor {
    /// <summary>
    /// Descriptor containing all information which is needed to create ribbon group controls and their items.
    /// </summary>
    IEnumerable<IRibbonGroupDescriptor> RibbonGroupDescriptors { get; set; }
  }
}
