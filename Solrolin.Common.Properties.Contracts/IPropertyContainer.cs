using System.ComponentModel;

namespace Solrolin.Common.Properties {
  /// <summary>
  /// Beschreibt ein Property Container
  /// </summary>
  public interface IPropertyContainer : IPropertySet, INotifyPropertyChanged {
    /// <summary>
    /// Gibts ob der Container geändert wurde
    /// </summary>
    bool IsDirty { get; }

    /// <summary>
    /// Gibt die SaveStrategy zurück falls es eine Speicher bzw Layert Umgebung gibt.
    /// </summary>
    ESaveStrategy SaveStrategy { get; set; }
  }
}
