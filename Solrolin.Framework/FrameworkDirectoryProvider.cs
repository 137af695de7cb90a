/*
 * Keeps the standard folder paths of an application in one string-keyed dictionary and works each
 * out only on first read. Each getter looks up its own key. When the key is absent, it computes a
 * default from the entry assembly, environment variables, system special folders or the vendor and
 * application names of the info provider, then stores it. Setters reject null or empty paths,
 * store the new value and raise PropertyChanged only when it differs from the current one. Init
 * fills every key at once, so the info provider set by then decides the storage and logging paths.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.IO;
using System.Reflection;

namespace Solrolin.Framework
{
	public class FrameworkDirectoryProvider : IFrameworkDirectoryProvider, INotifyPropertyChanged
	{
		/// <summary>
		/// Holds one entry per property, keyed by the property name. An entry present here is
		/// returned as is, so writing to it through Directories changes what the getters return
		/// without raising PropertyChanged.
		/// </summary>
		private readonly IDictionary<string, string> _directories;

		/// <summary>
		/// Only stores the provider; no path is computed until a getter or Init runs.
		/// </summary>
		public FrameworkDirectoryProvider(
			[SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Validated by CodeContracts." )]
            IFrameworkApplicationInfoProvider infoProvider )
		{
            Contract.Requires<ArgumentNullException>( infoProvider != null );

			_directories = new CheckedDictionary( new Dictionary<string, string>( 64 ) );
			ApplicationInfoProvider = infoProvider;
		}

		public IFrameworkApplicationInfoProvider ApplicationInfoProvider { get; private set; }

		/// <summary>
		/// Reads every property once, so each missing entry is computed and stored. Entries already
		/// set through a setter are read back unchanged and so are kept.
		/// </summary>
		public void Init()
		{
			_directories[ "ApplicationRootDirectory" ] = ApplicationRootDirectory;
			_directories[ "UserDirectory" ] = UserDirectory;
			_directories[ "DataDirectory" ] = DataDirectory;
			_directories[ "TempDirectory" ] = TempDirectory;
			_directories[ "UserRelatedStorageArea" ] = UserRelatedStorageArea;
			_directories[ "ApplicationRelatedStorageArea" ] = ApplicationRelatedStorageArea;
			_directories[ "SessionLoggingDirectory" ] = SessionLoggingDirectory;
			_directories[ "ApplicationLoggingDirectory" ] = ApplicationLoggingDirectory;
			_directories[ "PersonalDirectory" ] = PersonalDirectory;
			_directories[ "XmlSchemaDirectory" ] = XmlSchemaDirectory;
		}

		#region IFrameworkDirectoryProvider Members

		/// <summary>
		/// Returns the live dictionary itself, not a copy, so callers see later changes.
		/// </summary>
		public IDictionary<string, string> Directories
		{
			get
			{
				var result = _directories;

                Contract.Ensures( result != null );

				return result;
			}
		}

		public string ApplicationRootDirectory
		{
			get
			{
				string result;

				// A default is computed and cached only on first read; later reads return the
				// stored path until a setter replaces it.
				if ( !_directories.TryGetValue( "ApplicationRootDirectory", out result ) )
				{
					_directories[ "ApplicationRootDirectory" ] = result = GetApplicationRootDirectory();
				}

				Contract.Ensures( !string.IsNullOrEmpty( result ) );

				return result;
			}
			set
			{
				if ( ( value == null ) || ( value.Length == 0 ) )
				{
					throw new ArgumentException( @"Value cannot be null or empty!" );
				}

				// The comparison goes through the getter, so on a first write the default is
				// computed first, and setting a value equal to that default raises no event.
				if ( ApplicationRootDirectory != value )
				{
					_directories[ "ApplicationRootDirectory" ] = value;
					NotifyPropertyChanged( "ApplicationRootDirectory" );
				}
			}
		}

		public string UserDirectory
		{
			get
			{
				string result;

				if ( !_directories.TryGetValue( "UserDirectory", out result ) )
				{
					_directories[ "UserDirectory" ] = result = GetUserDirectory();
				}

				Contract.Ensures( !string.IsNullOrEmpty( result ) );

				return result;
			}
			set
			{
				if ( ( value == null ) || ( value.Length == 0 ) )
				{
					throw new ArgumentException( @"Value cannot be null or empty!" );
				}

				if ( UserDirectory != value )
				{
					_directories[ "UserDirectory" ] = value;
					NotifyPropertyChanged( "UserDirectory" );
				}
			}
		}

		public string DataDirectory
		{
			get
			{
				string result;

				if ( !_directories.TryGetValue( "DataDirectory", out result ) )
				{
					// With no entry, the data folder defaults to the application root folder.
					_directories[ "DataDirectory" ] = result = GetApplicationRootDirectory();
				}

				Contract.Ensures( !string.IsNullOrEmpty( result ) );

				return result;
			}
			set
			{
				if ( ( value == null ) || ( value.Length == 0 ) )
				{
					throw new ArgumentException( @"Value cannot be null or empty!" );
				}

				if ( DataDirectory != value )
				{
					_directories[ "DataDirectory" ] = value;
					NotifyPropertyChanged( "DataDirectory" );
				}
			}
		}

		public string TempDirectory
		{
			get
			{
				string result;

				if ( !_directories.TryGetValue( "TempDirectory", out result ) )
				{
					_directories[ "TempDirectory" ] = result = GetTempDirectory();
				}

				Contract.Ensures( !string.IsNullOrEmpty( result ) );

				return result;
			}
			set
			{
				if ( ( value == null ) || ( value.Length == 0 ) )
				{
					throw new ArgumentException( @"Value cannot be null or empty!" );
				}

				if ( TempDirectory != value )
				{
					_directories[ "TempDirectory" ] = value;
					NotifyPropertyChanged( "TempDirectory" );
				}
			}
		}

		public string UserRelatedStorageArea
		{
			get
			{
				string result;

				if ( !_directories.TryGetValue( "UserRelatedStorageArea", out result ) )
				{
					// For example, vendor "Vendor" and name "App" give the local application data
					// folder plus "Vendor\App".
					_directories[ "UserRelatedStorageArea" ] = result = GetApplicationDataDirectory( StorageArea.User );
				}

				Contract.Ensures( !string.IsNullOrEmpty( result ) );

				return result;
			}
			set
			{
				if ( ( value == null ) || ( value.Length == 0 ) )
				{
					throw new ArgumentException( @"Value cannot be null or empty!" );
				}

				if ( UserRelatedStorageArea != value )
				{
					_directories[ "UserRelatedStorageArea" ] = value;
					NotifyPropertyChanged( "UserRelatedStorageArea" );
				}
			}
		}

		public string ApplicationRelatedStorageArea
		{
			get
			{
				string result;

				if ( !_directories.TryGetValue( "ApplicationRelatedStorageArea", out result ) )
				{
					_directories[ "ApplicationRelatedStorageArea" ] = result = GetApplicationDataDirectory( StorageArea.Application );
				}

				Contract.Ensures( !string.IsNullOrEmpty( result ) );

				return result;
			}
			set
			{
				if ( ( value == null ) || ( value.Length == 0 ) )
				{
					throw new ArgumentException( @"Value cannot be null or empty!" );
				}

				if ( ApplicationRelatedStorageArea != value )
				{
					_directories[ "ApplicationRelatedStorageArea" ] = value;
					NotifyPropertyChanged( "ApplicationRelatedStorageArea" );
				}
			}
		}

		public string SessionLoggingDirectory
		{
			get
			{
				string result;

				if ( !_directories.TryGetValue( "SessionLoggingDirectory", out result ) )
				{
					// Session logs go under the per-user area and application logs under the
					// machine-wide area, each in a "Logfiles" subfolder.
					_directories[ "SessionLoggingDirectory" ] = result = GetLoggingDirectory( StorageArea.User );
				}

				Contract.Ensures( !string.IsNullOrEmpty( result ) );

				return result;
			}
			set
			{
				if ( ( value == null ) || ( value.Length == 0 ) )
				{
					throw new ArgumentException( @"Value cannot be null or empty!" );
				}

				if ( SessionLoggingDirectory != value )
				{
					_directories[ "SessionLoggingDirectory" ] = value;
					NotifyPropertyChanged( "SessionLoggingDirectory" );
				}
			}
		}

		public string ApplicationLoggingDirectory
		{
			get
			{
				string result;

				if ( !_directories.TryGetValue( "ApplicationLoggingDirectory", out result ) )
				{
					_directories[ "ApplicationLoggingDirectory" ] = result = GetLoggingDirectory( StorageArea.Application );
				}

				Contract.Ensures( !string.IsNullOrEmpty( result ) );

				return result;
			}
			set
			{
				if ( ( value == null ) || ( value.Length == 0 ) )
				{
					throw new ArgumentException( @"Value cannot be null or empty!" );
				}

				if ( ApplicationLoggingDirectory != value )
				{
					_directories[ "ApplicationLoggingDirectory" ] = value;
					NotifyPropertyChanged( "ApplicationLoggingDirectory" );
				}
			}
		}

		public string PersonalDirectory
		{
			get
			{
				string result;

				if ( !_directories.TryGetValue( "PersonalDirectory", out result ) )
				{
					_directories[ "PersonalDirectory" ] = result = GetPersonalDirectory();
				}

				Contract.Ensures( !string.IsNullOrEmpty( result ) );

				return result;
			}
			set
			{
				if ( ( value == null ) || ( value.Length == 0 ) )
				{
					throw new ArgumentException( @"Value cannot be null or empty!" );
				}

				if ( PersonalDirectory != value )
				{
					_directories[ "PersonalDirectory" ] = value;
					NotifyPropertyChanged( "PersonalDirectory" );
				}
			}
		}

		public string XmlSchemaDirectory
		{
			get
			{
				string result;

				if ( !_directories.TryGetValue( "XmlSchemaDirectory", out result ) )
				{
					// The default copies whatever the root folder holds at the first read. A later
					// change to ApplicationRootDirectory does not move it.
					_directories[ "XmlSchemaDirectory" ] = result = ApplicationRootDirectory;
				}

				Contract.Ensures( !string.IsNullOrEmpty( result ) );

				return result;
			}
			set
			{
				if ( ( value == null ) || ( value.Length == 0 ) )
				{
					throw new ArgumentException( @"Value cannot be null or empty!" );
				}

				if ( XmlSchemaDirectory != value )
				{
					_directories[ "XmlSchemaDirectory" ] = value;
					NotifyPropertyChanged( "XmlSchemaDirectory" );
				}
			}
		}

		#endregion

		#region INotifyPropertyChanged Event

		public event PropertyChangedEventHandler PropertyChanged;

		#endregion

		/// <summary>
		/// Returns this instance so calls can be chained. Paths already computed are kept, and only
		/// defaults computed later use the new provider.
		/// </summary>
		public FrameworkDirectoryProvider SetApplicationInfoProvider(
            IFrameworkApplicationInfoProvider infoProvider )
		{
            Contract.Requires<ArgumentNullException>( infoProvider != null );

			ApplicationInfoProvider = infoProvider;
			return this;
		}

        /// <summary>
        /// Prefers the location of the entry assembly, then that of the executing assembly, then
        /// the current directory, and returns the folder part: "C:\App\app.exe" gives "C:\App".
        /// </summary>
        private static string GetApplicationRootDirectory()
        {
            var startupPath = Environment.CurrentDirectory;

            if (Assembly.GetEntryAssembly() != null)
            {
                startupPath = Assembly.GetEntryAssembly().Location;
            }
            else if (Assembly.GetExecutingAssembly() != null)
            {
                startupPath = Assembly.GetExecutingAssembly().Location;
            }

            startupPath = Path.GetDirectoryName(startupPath);

			Contract.Ensures( !string.IsNullOrEmpty( startupPath ) );

			return startupPath;
		}

		/// <summary>
		/// Picks the per-user local application data folder or the machine-wide common application
		/// data folder. It then appends the vendor name and the application name from
		/// ApplicationInfoProvider as two nested folders.
		/// </summary>
		private string GetApplicationDataDirectory( StorageArea storageArea )
		{
			Contract.Requires<ArgumentException>( Enum.IsDefined( typeof ( StorageArea ), storageArea ) );

			string rootPath;

			switch ( storageArea )
			{
				case StorageArea.User:
					rootPath = Environment.GetFolderPath( Environment.SpecialFolder.LocalApplicationData ).Trim();
					break;
				case StorageArea.Application:
					rootPath = Environment.GetFolderPath( Environment.SpecialFolder.CommonApplicationData ).Trim();
					break;
				default:
					// Covers values outside the enum when contract checks are not run.
					throw new ArgumentException( @"Invalid storage area value!", "storageArea" );
			}

			var result = Path.Combine( rootPath, Path.Combine( ApplicationInfoProvider.ApplicationVendorName, ApplicationInfoProvider.ApplicationName ) );

			Contract.Ensures( !string.IsNullOrEmpty( result ) );

			return result;
		}

		private string GetLoggingDirectory( StorageArea storageArea )
		{
			var result = Path.Combine( GetApplicationDataDirectory( storageArea ), "Logfiles" );

			Contract.Ensures( !string.IsNullOrEmpty( result ) );

			return result;
		}

        /// <summary>
        /// Builds the home folder from the HOMEDRIVE and HOMEPATH environment variables, so "C:"
        /// and "\Users\me" give "C:\Users\me". If either variable is unset, or the joined path is
        /// empty or does not exist, it falls back to the application root folder.
        /// </summary>
        private static string GetUserDirectory()
        {
            string userPath;
            string homeDrive = Environment.GetEnvironmentVariable("HOMEDRIVE");
            string homePath = Environment.GetEnvironmentVariable("HOMEPATH");
            
            if (homeDrive == null || homePath == null)
		    {
		        userPath = GetApplicationRootDirectory();
		    }
		    else
            {
                string drive = (homeDrive ?? "").Trim();
                string path = (homePath ?? "").Trim();
                string directory = drive + path;
                
                if (!string.IsNullOrEmpty(directory) && Directory.Exists(directory))
                {
                    userPath = directory;
                }
                else
                {
                    userPath = GetApplicationRootDirectory();
                }
            }

			Contract.Ensures( !string.IsNullOrEmpty( userPath ) );

			return userPath;
		}

		private static string GetTempDirectory()
		{
			return Path.GetTempPath();
		}

		private static string GetPersonalDirectory()
		{
			return Environment.GetFolderPath( Environment.SpecialFolder.Personal );
		}

		/// <summary>
		/// Protected so derived classes can raise the event. It runs synchronously on the thread
		/// that called the setter and does nothing when no handler is attached.
		/// </summary>
		protected void NotifyPropertyChanged( string propertyName )
		{
			if ( PropertyChanged != null )
			{
				PropertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
			}
		}
	}
}
