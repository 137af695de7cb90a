#region Using directives

using System.Collections.Generic;
using System.ComponentModel;

#endregion

namespace Solrolin.Common.Properties {
  /// <summary>
  /// Beschreibt ein Property-Set.
  /// </summary>
  public interface IPropertySet : INotifyPropertyChanged {
    /// <summary>
    /// Gibt den Namen des Sets zurück.
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Returns a <see cref="IEnumerable{T}">enumerable</see> containing all <see cref="IProperty">properties</see> contained in the <see cref="IPropertySet">set</see>.
    /// </summary>
    IEnumerable<IProperty> Properties { get; }

    /// <summary>
    /// Returns a <see cref="IEnumerable{T}">enumerable</see> containing all <see cref="IPropertySet">property-sets</see> contained in the <see cref="IPropertySet">set</see>.
    /// </summary>
    IEnumerable<IPropertySet> PropertySets { get; }

    /// <summary>
    /// Erstellt ein neue Property und fügt Sie zum Property Set hinzu.
    /// </summary>
    /// <typeparam name="TValue">
    /// Der Typ der Property.
    /// </typeparam>
    /// <param name="path">
    /// Der Pfad zum Property. <example>"SomeProps/SomeProp"</example>
    /// </param>
    /// <param name="value">
    /// Der Wert der Property,
    /// <para>kann auch null sein wenn die Property nur anhand des Typen identifiziert wird.</para>
    /// </param>
    /// <returns>
    /// Die <see cref="IProperty{P}">erzeugte Property</see>.
    /// </returns>
    IProperty<TValue> CreateProperty<TValue>(string path, TValue value);

    /// <summary>
    /// Erstellt ein neues Property Set und fügt es dem Property Set hinzu.
    /// </summary>
    /// <param name="path">
    /// Der Pfad zum zu erstellenden Set. <example>"SomeProps/SomeNextProps"</example>
    /// </param>
    /// <returns>
    /// Der <see cref="IPropertySet">erstellte Set</see>.
    /// </returns>
    IPropertySet CreatePropertySet(string path);

    /// <summary>
    /// Beschreibt ob ein <paramref name="path">Property</paramref> im Set vorhanden ist.
    /// </summary>
    /// <param name="path">
    /// Der Pfad zum Property. <example>"SomeProps/SomeProp"</example>
    /// </param>
    /// <returns>
    /// Ist True falls das Property im Set vorhanden ist andernfalls False.
    /// </returns>
    bool HasProperty(string path);

    /// <summary>
    /// Gibt das Property mit dem angegebenen <paramref name="path">Pfad</paramref> im Set zurück.
    /// </summary>
    /// <param name="path">
    /// Der Pfad zum Property. <example>"SomeProps/SomeProp"</example>
    /// </param>
    /// <returns>
    /// Das Property.
    /// </returns>
    IProperty<TValue> GetProperty<TValue>(string path);
    
    /// <summary>
    /// Beschreibt ob ein <paramref name="path">Property Set</paramref> im Set vorhanden ist.
    /// </summary>
    /// <param name="path">
    /// Der Pfad zum zu überprüfenden Sets. <example>"SomeProps/SomeNextProps"</example>
    /// </param>
    /// <returns>
    /// Ist True falls das Set im Set vorhanden ist andernfalls False.
    /// </returns>
    bool HasPropertySet(string path);
    
    /// <summary>
    /// Gibt das Property Set mit dem angegebenen <paramref name="path">Pfad</paramref> im Set zurück.
    /// </summary>
    /// <param name="path">
    /// Der Pfad zum zu holenden Sets. <example>"SomeProps/SomeNextProps"</example>
    /// </param>
    /// <returns>
    /// Das Set.
    /// </returns>
    IPropertySet GetPropertySet(string path);

    /// <summary>
    /// Löscht ein Property im Set mit dem angegebenen <paramref name="path">Pfad</paramref>.
    /// <para>
    /// Wird ein Set gelöscht so werden auch alle Sets und Properties die darin enthalten sind rekrusiv gelöscht.
    /// </para>
    /// </summary>
    /// <param name="path">
    /// Der Pfad des zu löschenden Properties/Sets.
    /// </param>
    void DeleteProperty(string path);
    
    /// <summary>
    /// Löscht ein Property Set im Set mit dem angegebenen <paramref name="path">Pfad</paramref>.
    /// <para>
    /// Wird ein Set gelöscht so werden auch alle Sets und Properties die darin enthalten sind rekrusiv gelöscht.
    /// </para>
    /// </summary>
    /// <param name="path">
    /// Der Pfad des zu löschenden Properties/Sets.
    /// </param>
    void DeletePropertySet(string path);
  }
}
