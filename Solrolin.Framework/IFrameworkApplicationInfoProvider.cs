namespace Solrolin.Framework
{
   using System.Collections.Generic;
   using System.ComponentModel;
   using Solrolin.Framework.Validation;

   /// <summary> Provides general information about an application in a standardized way. </summary>
   public interface IFrameworkApplicationInfoProvider : INotifyPropertyChanged
   {
      /// <summary> Gets the additional information. </summary>
      /// <value> The additional information. The returned dictionary will never be null but might be empty.
      /// If empty each consumer must assume default key/value pairs. </value>
      [NotNull]
      IDictionary<string, string> Infos { get; }

      /// <summary> Gets the name of the application. </summary>
      /// <value> The name of the application. By default the entry point's assembly name without the file extension. </value>
      [NotNull]
      string ApplicationName { get; }

      /// <summary> Gets the name of the application vendor. </summary>
      /// <value> The name of the application vendor. By default the service's vendor. </value>
      [NotNull]
      string ApplicationVendorName { get; }

      /// <summary> Gets the display name of the application. </summary>
      /// <value> The display name of the application. By default the value <see cref="ApplicationName" />. </value>
      [NotNull]
      string ApplicationDisplayName { get; }

      /// <summary> Gets the application vendors display name. </summary>
      /// <value> The application vendors display name. By default the value <see cref="ApplicationVendorName" />. </value>
      [NotNull]
      string ApplicationVendorDisplayName { get; }
   }
}
