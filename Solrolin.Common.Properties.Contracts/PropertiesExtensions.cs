#region Using directives

using System.Runtime.Serialization;

#endregion

namespace Solrolin.Common.Properties {
  /// <summary>
  /// Definiert einige Erweiterungsmethoden für das Serialisieren von Properties.
  /// </summary>
  public static class PropertiesExtensions {
    /// <summary>
    /// Gibts ein Value mit dem angegebenen <paramref name="name">Name</paramref> aus das angegebene <see cref="SerializationInfo"/> zurück.
    /// </summary>
    /// <typeparam name="TValue">
    /// Der zurückzugebende Typ.
    /// </typeparam>
    /// <param name="info">
    /// Das <see cref="SerializationInfo"/> aus dem das Value zurückgegeben werden soll.
    /// </param>
    /// <param name="name">
    /// Der Name/Schlüssel des Values.
    /// </param>
    /// <returns>
    /// Das Value mit dem angegebenen <paramref name="name">Namen</paramref>.
    /// </returns>
    public static TValue GetValue<TValue>(this SerializationInfo info, string name) {
      return (TValue) info.GetValue(name, typeof (TValue));
    }
  }
}
