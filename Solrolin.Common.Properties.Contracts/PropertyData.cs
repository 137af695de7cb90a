#region Using directives

using System.Diagnostics.Contracts;
using System.Runtime.Serialization;
using System.Security.Permissions;

#endregion

namespace Solrolin.Common.Properties {
  /// <summary>
  /// Auf PropertyData basierende serialisierte Klassen haben die Aufgabe, persistente Daten im Speicher vorzuhalten.
  /// </summary>
  public abstract class PropertyData : ISerializable {
    /// <summary>
    /// In <see cref="PropertyData"/> que é serializado, implemente um GetObjectData personalizado e um construtor privado ou público definido pelo usuário.
    /// </summary>
    [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
    public abstract void GetObjectData(SerializationInfo info, StreamingContext context);

    /// <summary>
    /// Inizialisiert <see cref="PropertyData"/> mit seinen defaut Werten.
    /// </summary>
    protected PropertyData() {}

    /// <summary>
    /// Inizialisiert <see cref="PropertyData"/> from ein <see cref="SerializationInfo"/> und <see cref="StreamingContext">Stream-Context</see>.
    /// </summary>
    /// <param name="info">
    /// Das <see cref="SerializationInfo"/> das <see cref="PropertyData"/> initialisiert.
    /// </param>
    /// <param name="context">
    /// Das <see cref="StreamingContext"/> das <see cref="PropertyData"/> initialisiert.
    /// </param>
    protected PropertyData(SerializationInfo info, StreamingContext context) {}
  }
}
