/*
 * Descriptors of the ribbon's tabs and groups, as modules register them: each has a key and a
 * header, and pairs the view model of its tab or group with the view that shows it.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Solrolin.Framework.WPF.ViewModels;

namespace Solrolin.Common.Application.Ribbon.ViewModels {
  public interface IRibbonDescriptor {
    string Key { get; }

    string Header { get; }
  }

  /// <summary>
  /// Describes a group of a ribbon tab.
  /// </summary>
  public interface IRibbonGroupDescriptor : IRibbonDescriptor, IViewModelDescriptor {
  }

  /// <summary>
  /// The view model of a group of a ribbon tab.
  /// </summary>
  public interface IRibbonGroupViewModel : IViewModel {
  }

  public class RibbonGroupDescriptor<TViewModel, TView> : ViewModelDescriptor<TViewModel, TView>, IRibbonGroupDescriptor
    where TViewModel : IViewModel
    where TView : FrameworkElement {
    public RibbonGroupDescriptor(string key, string header) {
      Key = key;
      Header = header;
    }

    public string Key { get; private set; }

    public string Header { get; private set; }
  }

  /// <summary>
  /// Describes a ribbon tab; a tab shows the groups of its view model side by side, each through the
  /// view of its group descriptor.
  /// </summary>
  public class RibbonTabDescriptor : IRibbonTabDescriptor {
    private DataTemplate _dataTemplate;

    public RibbonTabDescriptor(string key, string header) {
      Key = key;
      Header = header;
      RibbonGroupDescriptors = new IRibbonGroupDescriptor[0];
    }

    public string Key { get; private set; }

    public string Header { get; private set; }

    public IEnumerable<IRibbonGroupDescriptor> RibbonGroupDescriptors { get; set; }

    public System.Type ViewModelType {
      get { return typeof(IRibbonTabViewModel); }
    }

    public DataTemplate DataTemplate {
      get {
        if (_dataTemplate == null) {
          var groups = new FrameworkElementFactory(typeof(ItemsControl));
          groups.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("GroupDataCollection"));
          groups.SetBinding(ItemsControl.ItemTemplateSelectorProperty, new Binding("DataTemplateSelector"));
          var panel = new FrameworkElementFactory(typeof(StackPanel));
          panel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
          groups.SetValue(ItemsControl.ItemsPanelProperty, new ItemsPanelTemplate(panel));
          _dataTemplate = new DataTemplate(typeof(IRibbonTabViewModel)) { VisualTree = groups };
        }
        return _dataTemplate;
      }
    }
  }
}
