namespace Solrolin.Framework
{
   using System.Collections.Generic;
   using System.ComponentModel;
   using Solrolin.Framework.Validation;

   /// <summary> Provides standardized informations about system directories. </summary>
   public interface IFrameworkDirectoryProvider : INotifyPropertyChanged
   {
      /// <summary> Gets all the defined directories. </summary>
      /// <value> All the defined directories. Will never be null, but might be empty. </value>
      [NotNull]
      IDictionary<string, string> Directories { get; }

      /// <summary> Gets or sets the application root directory. </summary>
      /// <value> The application root directory. By default it's the current applications location on the system. </value>
      [NotNullOrEmpty]
      string ApplicationRootDirectory { get; set; }

      /// <summary> Gets or sets the user directory. </summary>
      /// <value> The user directory. By default it's the current user directory. </value>
      [NotNullOrEmpty]
      string UserDirectory { get; set; }

      /// <summary> Gets or sets the data directory. </summary>
      /// <value> The data directory. By default it's the application root directory combined with "Data". </value>
      [NotNullOrEmpty]
      string DataDirectory { get; set; }

      /// <summary> Gets or sets the temporary directory. </summary>
      /// <value> The temporary directory. By default it's the systems temporary directory. </value>
      [NotNullOrEmpty]
      string TempDirectory { get; set; }

      /// <summary> Gets or sets the user related storage area. </summary>
      /// <value> The user related storage area. By default it's a system defined writable directory. </value>
      [NotNullOrEmpty]
      string UserRelatedStorageArea { get; set; }

      /// <summary> Gets or sets the application related storage area. </summary>
      /// <value> The application related storage area. By default it's a system defined writable directory. </value>
      [NotNullOrEmpty]
      string ApplicationRelatedStorageArea { get; set; }

      /// <summary> Gets or sets the session logging directory. </summary>
      /// <value> The session logging directory. By default it's a session specified directory. </value>
      [NotNullOrEmpty]
      string SessionLoggingDirectory { get; set; }

      /// <summary> Gets or sets the application logging directory. </summary>
      /// <value> The application logging directory. By default it's the application related logging directory. </value>
      [NotNullOrEmpty]
      string ApplicationLoggingDirectory { get; set; }

      /// <summary> Specifies the users personal directory (Eg. My Documents). </summary>
      /// <value> The personal directory. </value>
      [NotNullOrEmpty]
      string PersonalDirectory { get; set; }

      /// <summary> Gets or sets the XML schema directory. </summary>
      /// <value> The XML schema directory. </value>
      [NotNullOrEmpty]
      string XmlSchemaDirectory { get; set; }

      /// <summary> Initializes the directory provider. </summary>
      void Init ();
   }
}
