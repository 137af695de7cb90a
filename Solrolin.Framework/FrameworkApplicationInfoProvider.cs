/*
 * Holds four names, the application and vendor names and their display names, as entries in a
 * string dictionary, and raises PropertyChanged whenever a setter stores a value. Each getter
 * returns the stored entry. When the key is absent, the getter writes a placeholder of the form
 * "<Key>" into the dictionary and returns that, so the first read makes the key permanent without
 * a notification. Setters pass the value through ResourceResolver.ResolveString and store the
 * result. The Set methods wrap the setters for chaining, and Infos exposes the same dictionary, so
 * edits made through it bypass both resolution and notifications.
 */
namespace Solrolin.Framework {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.Contracts;

    /// <summary>
    /// Represents an application information provider.
    /// </summary>
    public class FrameworkApplicationInfoProvider : IFrameworkApplicationInfoProvider, INotifyPropertyChanged {
        /// <summary>
        /// Serves the parameterless constructor. The four-argument constructor assigns a fresh
        /// dictionary again, which a readonly field allows inside a constructor. The 64 is only an
        /// initial capacity, and the dictionary grows past it.
        /// </summary>
        private readonly IDictionary<string, string>        _infos = new CheckedDictionary( new Dictionary<string, string>( 64 ) );

        /// <summary>
        /// Initializes a new instance of the <see cref="FrameworkApplicationInfoProvider" /> class.
        /// </summary>
        public FrameworkApplicationInfoProvider() {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FrameworkApplicationInfoProvider" /> class.
        /// </summary>
        /// <param name="applicationName">Name of the application.</param>
        /// <param name="applicationDisplayName">Display name of the application.</param>
        /// <param name="vendorName">Name of the vendor.</param>
        /// <param name="vendorDisplayName">Display name of the vendor.</param>
        /// <exception cref="ArgumentNullException"><paramref name="applicationName"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="applicationDisplayName"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="vendorName"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="vendorDisplayName"/> is <see langword="null"/>.</exception>
        public FrameworkApplicationInfoProvider( string applicationName, string applicationDisplayName, string vendorName, string vendorDisplayName ) {
            Contract.Requires<ArgumentNullException>( applicationName != null );
            Contract.Requires<ArgumentNullException>( applicationDisplayName != null );
            Contract.Requires<ArgumentNullException>( vendorName != null );
            Contract.Requires<ArgumentNullException>( vendorDisplayName != null );

            // Starts from an empty dictionary before the setters run, so each setter finds its key
            // missing and stores it. No one can have subscribed yet, so those notifications reach
            // no handler.
            _infos                          = new CheckedDictionary( new Dictionary<string, string>( 64 ) );
            ApplicationName                 = applicationName;
            ApplicationDisplayName          = applicationDisplayName;
            ApplicationVendorName           = vendorName;
            ApplicationVendorDisplayName    = vendorDisplayName;
        }

        #region - IFrameworkApplicationInfoProvider -

        /// <summary>
        /// Gets the info collection.
        /// </summary>
        /// <value>
        /// The info collection.
        /// </value>
        public IDictionary<string, string> Infos {
            get {
                Contract.Ensures( Contract.Result<IDictionary<string, string>>() != null );

                // Returns the live dictionary rather than a copy, so the four keys are visible and
                // writable through it.
                return _infos;
            }
        }

        /// <summary>
        /// Gets name of the application.
        /// </summary>
        /// <value>
        /// The name of the application.
        /// </value>
        public string ApplicationName {
            get {
                Contract.Ensures( Contract.Result<string>() != null );

                // Example: on a fresh instance, reading ApplicationName stores "<ApplicationName>"
                // under "ApplicationName" and returns it. Later reads return that stored text, and
                // a later set replaces it.
                if( !_infos.TryGetValue( "ApplicationName", out string value ) ) {
                    return _infos[ "ApplicationName" ] = "<ApplicationName>";
                }

                return value;
            }
            set {
                Contract.Requires<ArgumentNullException>( value != null );

                // When the key is missing, the short-circuit skips the getter, so no placeholder
                // is written first. When the key is present, the raw value is compared with the
                // stored resolved one. If ResolveString returns text different from its input, the
                // two never match, so repeating the same assignment resolves again and raises
                // PropertyChanged each time.
                if( !_infos.ContainsKey( "ApplicationName" ) || ApplicationName != value ) {
                    // The resolved string, not the raw argument, is what getters return and what
                    // later comparisons use.
                    _infos[ "ApplicationName" ] = ResourceResolver.ResolveString( value );
                    NotifyPropertyChanged( "ApplicationName" );
                }
            }
        }

        /// <summary>
        /// Gets name of the application vendor.
        /// </summary>
        /// <value>
        /// The name of the application vendor.
        /// </value>
        public string ApplicationVendorName {
            get {
                if( !_infos.TryGetValue( "ApplicationVendorName", out string value ) ) {
                    // Same placeholder rule as ApplicationName: the first read of a missing key
                    // stores "<ApplicationVendorName>" and returns it.
                    return _infos[ "ApplicationVendorName" ] = "<ApplicationVendorName>";
                }

                return value;
            }
            set {
                Contract.Requires<ArgumentNullException>( value != null );

                // Same store-and-notify rule as ApplicationName, keyed on "ApplicationVendorName".
                if( !_infos.ContainsKey( "ApplicationVendorName" ) || ApplicationVendorName != value ) {
                    _infos[ "ApplicationVendorName" ] = ResourceResolver.ResolveString( value );
                    NotifyPropertyChanged( "ApplicationVendorName" );
                }
            }
        }

        /// <summary>
        /// Gets display name of the application.
        /// </summary>
        /// <value>
        /// The display name of the application.
        /// </value>
        public string ApplicationDisplayName {
            get {
                Contract.Ensures( Contract.Result<string>() != null );

                if( !_infos.TryGetValue( "ApplicationDisplayName", out string value ) ) {
                    // First read of a missing key stores "<ApplicationDisplayName>" and returns
                    // it.
                    return _infos[ "ApplicationDisplayName" ] = "<ApplicationDisplayName>";
                }
                return value;
            }
            set {
                Contract.Requires<ArgumentNullException>( value != null );

                // Same store-and-notify rule as ApplicationName, keyed on
                // "ApplicationDisplayName".
                if( !_infos.ContainsKey( "ApplicationDisplayName" ) || ApplicationDisplayName != value ) {
                    _infos[ "ApplicationDisplayName" ] = ResourceResolver.ResolveString( value );
                    NotifyPropertyChanged( "ApplicationDisplayName" );
                }
            }
        }

        /// <summary>
        /// Gets display name of the application vendor.
        /// </summary>
        /// <value>
        /// The display name of the application vendor.
        /// </value>
        public string ApplicationVendorDisplayName {
            get {
                Contract.Ensures( Contract.Result<string>() != null );

                if( !_infos.TryGetValue( "ApplicationVendorDisplayName", out string value ) ) {
                    // First read of a missing key stores "<ApplicationVendorDisplayName>" and
                    // returns it.
                    return _infos[ "ApplicationVendorDisplayName" ] = "<ApplicationVendorDisplayName>";
                }

                return value;
            }
            set {
                Contract.Requires<ArgumentNullException>( value != null );

                // Same store-and-notify rule as ApplicationName, keyed on
                // "ApplicationVendorDisplayName".
                if( !_infos.ContainsKey( "ApplicationVendorDisplayName" ) || ApplicationVendorDisplayName != value ) {
                    _infos[ "ApplicationVendorDisplayName" ] = ResourceResolver.ResolveString( value );
                    NotifyPropertyChanged( "ApplicationVendorDisplayName" );
                }
            }
        }
        #endregion - IFrameworkApplicationInfoProvider -

        #region - ComponentModel.INotifyPropertyChanged -
        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion - ComponentModel.INotifyPropertyChanged -

        #region - Dynamic.FrameworkApplicationInfoProvider -
        /// <summary>
        /// Sets name of the application.
        /// </summary>
        /// <param name="applicationName">Name of the application.</param>
        /// <returns>
        /// The current <see cref="FrameworkApplicationInfoProvider" /> object.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="applicationName"/> is <see langword="null"/>.</exception>
        public FrameworkApplicationInfoProvider SetApplicationName( string applicationName ) {
            Contract.Requires<ArgumentNullException>( applicationName != null );

            // Goes through the property setter, so resolution and change notification apply
            // exactly as with a direct assignment.
            ApplicationName = applicationName;

            return this;
        }

        /// <summary>
        /// Sets display name of the application.
        /// </summary>
        /// <param name="applicationDisplayName">Display name of the application.</param>
        /// <returns>
        /// The current <see cref="FrameworkApplicationInfoProvider" /> object.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="applicationDisplayName"/> is <see langword="null"/>.</exception>
        public FrameworkApplicationInfoProvider SetApplicationDisplayName( string applicationDisplayName ) {
            Contract.Requires<ArgumentNullException>( applicationDisplayName != null );

            // Uses the property setter, so the value is resolved and PropertyChanged fires when it
            // is stored.
            ApplicationDisplayName = applicationDisplayName;

            return this;
        }

        /// <summary>
        /// Sets name of the application vendor.
        /// </summary>
        /// <param name="vendorName">Name of the vendor.</param>
        /// <returns>
        /// The current <see cref="FrameworkApplicationInfoProvider" /> object.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="vendorName"/> is <see langword="null"/>.</exception>
        public FrameworkApplicationInfoProvider SetApplicationVendorName( string vendorName ) {
            Contract.Requires<ArgumentNullException>( vendorName != null );

            // Uses the property setter, so the value is resolved and PropertyChanged fires when it
            // is stored.
            ApplicationVendorName = vendorName;

            return this;
        }

        /// <summary>
        /// Sets display name of the application vendor.
        /// </summary>
        /// <param name="vendorDisplayName">Display name of the vendor.</param>
        /// <returns>
        /// The current <see cref="FrameworkApplicationInfoProvider" /> object.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="vendorDisplayName"/> is <see langword="null"/>.</exception>
        public FrameworkApplicationInfoProvider SetApplicationVendorDisplayName( string vendorDisplayName ) {
            Contract.Requires<ArgumentNullException>( vendorDisplayName != null );

            // Uses the property setter, so the value is resolved and PropertyChanged fires when it
            // is stored.
            ApplicationVendorDisplayName = vendorDisplayName;

            return this;
        }

        /// <summary>
        /// Raises the <see cref="PropertyChanged" /> event.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        protected void NotifyPropertyChanged( string propertyName ) {
            // Without subscribers nothing happens. Otherwise handlers run synchronously on the
            // setter's thread, once per stored value, before the setter returns.
            if( PropertyChanged != null ) {
                PropertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
            }
        }
        #endregion - Dynamic.FrameworkApplicationInfoProvider -
    }
}
