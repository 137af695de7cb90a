#region Using directives


#endregion

namespace Solrolin.Common.Properties {
  /// <summary>
  /// Strategie die beim speichern ausgeführt werden soll.
  /// </summary>
  public enum ESaveStrategy {
    /// <summary>
    /// Werte werden immer gespeichert
    /// </summary>
    Always,

    /// <summary>
    /// Werte werden immer gespeichert wenn sich Sie geändert haben. 
    /// </summary>
    AlwaysIfDirty,

    /// <summary>
    /// Werte werden explizit gespeichert
    /// </summary>
    Explicit,

    /// <summary>
    /// Werte werden explizit gespeichert wenn sich Sie geändert haben.
    /// </summary>
    ExplicitIfDirty,

    /// <summary>
    /// Werte werden nie gespeichert
    /// </summary>
    Never
  }
}
