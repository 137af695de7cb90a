#region Using directives

using System.ComponentModel;

#endregion

namespace Solrolin.Common.Properties {
  /// <summary>
  /// Base Interface denn Properties
  /// </summary>
  public interface IProperty {
    /// <summary>
    /// Gibts den Property Namen zurück
    /// </summary>
    string Name { get; }
  }

  /// <summary>
  /// Gibts eine einzelne Property zurück
  /// </summary>
  /// <typeparam name="TProperty">Property Typ</typeparam>
  public interface IProperty<TProperty> : IProperty, INotifyPropertyChanged {
    /// <summary>
    /// Gibts den Property Wert zurück bzw setzt Ihn
    /// </summary>
    TProperty Value { get; set; }
  }
}
