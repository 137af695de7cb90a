#region Using directives

using System;
using System.IO;

#endregion

namespace Solrolin.Common.Properties {
  /// <summary>
  /// Definiert ein Property Service
  /// </summary>
  public interface IPropertyService : IDisposable {
    /// <summary>
    /// Lädt ein <see cref="IPropertyContainer"/> vom <paramref name="file">Angegebenen Speicherort</paramref>.
    /// </summary>
    /// <param name="file">
    /// Der Speicherort von dem geladen werden soll.
    /// </param>
    /// <param name="name">
    /// Der Name der dem geladenen PropertyContainer gegeben werden soll.
    /// </param>
    /// <param name="saveStrategy">
    /// Optional die <see cref="ESaveStrategy"/> die nach jeder Änderung ausgeführt werden soll.
    /// </param>
    /// <returns>
    /// Der geladene <see cref="IPropertyContainer"/>.
    /// </returns>
    IPropertyContainer LoadContainer(string file, string name, ESaveStrategy saveStrategy = ESaveStrategy.AlwaysIfDirty);

    /// <summary>
    /// Lädt ein <see cref="IPropertyContainer"/> aus den von einem <paramref name="source">Stream</paramref> angegebenen Ort.
    /// </summary>
    /// <param name="source">
    /// Der Stream aus dem die Daten geladen werden sollen.
    /// </param>
    /// <param name="name">
    /// Der Name der dem geladenen PropertyContainer gegeben werden soll.
    /// </param>
    /// <returns>
    /// Der geladene <see cref="IPropertyContainer"/>.
    /// </returns>
    IPropertyContainer LoadContainer(Stream source, string name);
    
    /// <summary>
    /// Löscht ein <paramref name="container">Property Container</paramref> aus der Liste der Geladenen Container.
    /// </summary>
    /// <param name="container">
    /// Der PropertyContainer der zu entladen ist.
    /// </param>
    void UnloadContainer(IPropertyContainer container);

    /// <summary>
    /// Entlädt alle Container und leer somit den Service.
    /// </summary>
    void UnloadAllContainers();
    
    /// <summary>
    /// Überprüft ob ein <see cref="IPropertyContainer">Property Container</see> mit dem angegebenen <paramref name="name">Namen</paramref> geladen wurde.
    /// </summary>
    /// <param name="name">
    /// Der Name des zu prüfenden Containers
    /// </param>
    /// <returns>
    /// Ist True falls der Container geladen wurde andernfalls False.
    /// </returns>
    bool HasContainer(string name);
    
    /// <summary>
    /// Gibts ein geladenen <see cref="IPropertyContainer">Property Container</see> mit einem angegebenem <paramref name="name">Namen</paramref> zurück.
    /// </summary>
    /// <param name="name">
    /// Der Name eines geladenen <see cref="IPropertyContainer">Property Container</see>.
    /// </param>
    /// <returns>
    /// Der geladene Container mit dem angegebenem <paramref name="name">Namen</paramref>.
    /// </returns>
    IPropertyContainer GetContainer(string name);

    /// <summary>
    /// Speichert einen <paramref name="container">Container</paramref> der geladen zuvor vom <see cref="IPropertyService"/> geladen wurde.
    /// </summary>
    /// <param name="container">
    /// Der <see cref="IPropertyContainer"/> der, sofern er zuvor von <see cref="IPropertyService"/> geladen wurde, gespeichert werden soll.
    /// </param>
    void SaveProperties(IPropertyContainer container);

    /// <summary>
    /// Speicher alle vom <see cref="IPropertyService"/> geladenen Container.
    /// </summary>
    void SaveAllProperties();
  }
}
