#region Using directives

using System;
using System.Diagnostics.Contracts;
using System.Runtime.Serialization;

#endregion

namespace Solrolin.Common.Properties {
  /// <summary>
  /// Auf VersionedPropertyData basierende serialisierte Klassen haben die Aufgabe, persistente Daten im Speicher vorzuhalten, gleichzeitig aber auch einen Bezug
  /// dazu haltend, aus welcher Assemblyversion die Datenklasse stammt, respektive die letzte änderung vorgenommen hat.
  /// </summary>
  public abstract class VersionedPropertyData : PropertyData {
    private const string VERSION = "Version";

    /// <summary>
    /// Returns the <see cref="PropertyData"/> <see cref="Version"/>.
    /// </summary>
    public abstract Version Version { get; }

    /// <summary>
    /// The loaded version.
    /// </summary>
    protected Version LoadedVersion { get; private set; }

    /// <summary>
    /// Inizialisiert <see cref="VersionedPropertyData"/> mit seinen defaut Werten.
    /// </summary>
    protected VersionedPropertyData() {}

    /// <summary>
    /// Inizialisiert <see cref="VersionedPropertyData"/> from ein <see cref="SerializationInfo"/> und <see cref="StreamingContext">Stream-Context</see>.
    /// </summary>
    /// <param name="info">
    /// Das <see cref="SerializationInfo"/> das <see cref="VersionedPropertyData"/> initialisiert.
    /// </param>
    /// <param name="context">
    /// Das <see cref="StreamingContext"/> das <see cref="VersionedPropertyData"/> initialisiert.
    /// </param>
    protected VersionedPropertyData(SerializationInfo info, StreamingContext context) : base(info, context) {
      LoadedVersion = new Version(info.GetValue<string>(VERSION));
    }

    /// <summary>
    /// Implementiert das <see cref="ISerializable"/> interface und gibts die Objekt-Daten die für den serialisierungsprozess benötigt werden zurück.
    /// </summary>
    /// <param name="info">
    /// Eine leere <see cref="SerializationInfo"/> die mit den nötigen Daten der serialisierung gefüllt wird.
    /// </param>
    /// <param name="context">
    /// Den Übergabebereich und anderen vom Benutzer zu verfügung gestellte serialisations kontext, Standartmäßig <see cref="StreamingContext"/>.
    /// </param>
    public override void GetObjectData(SerializationInfo info, StreamingContext context) {
      Contract.Requires(info != null);
      info.AddValue(VERSION, Version.ToString());
    }
  }
}
