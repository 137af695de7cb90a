/*
 * Runs an application by executing its entry command once, in one of two modes, and routes
 * failures of that command to subscribed exception handlers. In Application mode, InitFramework,
 * ExecFramework and ExitFramework run in sequence, with ExitFramework in a finally block. In any
 * other mode the exit step is deferred to the AppDomain's DomainUnload event instead.
 * AddExceptionHandler, RemoveExceptionHandler and SetLoadProgress return the instance for chaining
 * and must be called before Run to take effect. CanClose delegates to the shutdown handler set on
 * the application or, without one, to one looked up from the service locator.
 */
using System;
using System.Diagnostics.Contracts;
using System.Globalization;
using Common.Logging;
using Microsoft.Practices.ServiceLocation;

namespace Solrolin.Framework {

    /// <summary>
    /// Represents an application.
    /// </summary>
    public class FrameworkApplication : IFrameworkApplication {
        private static readonly ILog s_log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Holds the exact delegate attached to DomainUnload, so OnDomainUnload can detach that
        /// same instance.
        /// </summary>
        private EventHandler                _domainUnloadHandler;
        private IFrameworkApplicationShutdownHandler    _shutdownHandler;

        public FrameworkApplication( IFrameworkApplicationInfoProvider infoProvider, IFrameworkDirectoryProvider directoryProvider, IEntryPointCommand entryCommand ) {
            Contract.Requires<ArgumentNullException>( infoProvider != null );
            Contract.Requires<ArgumentNullException>( directoryProvider != null );
            Contract.Requires<ArgumentNullException>( entryCommand != null );

            ApplicationInfoProvider = infoProvider;
            DirectoryProvider       = directoryProvider;
            EntryPointCommand       = entryCommand;
        }

        #region - Framework.IFrameworkApplication -

        public IEntryPointCommand EntryPointCommand {
            get;private set;
        }

        /// <summary>
        /// Null until SetLoadProgress is called; it is handed to the entry command as is.
        /// </summary>
        public ILoadProgress LoadProgress {
            get;private set;
        }

        public void Run() {
            Contract.Assert( EntryPointCommand != null );

            Run( RunMode.Application );
        }

        public void Run( RunMode runMode ) {
            // Enum.IsDefined rejects integers cast to RunMode that match no named member.
            Contract.Requires<ArgumentException>( Enum.IsDefined( typeof( RunMode ), runMode ) );
            Contract.Assert( EntryPointCommand != null );

            s_log.Debug( CultureInfo.InvariantCulture, m => m( "Running application in '{0}' mode.", Enum.GetName( typeof( RunMode ), runMode ) ) );

            // Application mode owns the whole lifetime: the finally block runs ExitFramework even
            // when ExecFramework rethrows.
            if( runMode == RunMode.Application ) {
                try {
                    if( InitFramework() ) {
                        ExecFramework( runMode );
                    }
                }
                finally {
                    ExitFramework();
                }
            }
            else {
                // The assignment both stores the delegate and subscribes it in one expression;
                // exit then happens when the domain unloads, not when Run returns.
                AppDomain.CurrentDomain.DomainUnload    += _domainUnloadHandler = new EventHandler( OnDomainUnload );

                if( InitFramework() ) {
                    ExecFramework( runMode );
                }
            }
        }

        public bool CanClose() {
            // Each call reads the shutdown handler through the property below.
            return ApplicationShutdownHandler.CanClose();
        }

        /// <summary>
        /// When this event has subscribers, an exception from the entry command is handed to them
        /// and Run returns normally.
        /// </summary>
        public event EventHandler<ExceptionEventArgs>   OnException;

        public IFrameworkApplication AddExceptionHandler( EventHandler<ExceptionEventArgs> handler ) {
            Contract.Requires<ArgumentNullException>( handler != null );
            Contract.Ensures( Contract.Result<IFrameworkApplication>() != null );

            // Delegate semantics apply: adding the same handler twice makes it run twice, and one
            // removal removes one occurrence.
            OnException += handler;

            return this;
        }

        public IFrameworkApplication RemoveExceptionHandler( EventHandler<ExceptionEventArgs> handler ) {
            Contract.Requires<ArgumentNullException>( handler != null );
            Contract.Ensures( Contract.Result<IFrameworkApplication>() != null );

            OnException -= handler;

            return this;
        }

        public IFrameworkApplication SetLoadProgress( ILoadProgress loadProgress ) {
            Contract.Requires<ArgumentNullException>( loadProgress != null );
            Contract.Ensures( Contract.Result<IFrameworkApplication>() != null );

            LoadProgress = loadProgress;

            return this;
        }

        #endregion - Framework.IFrameworkApplication -

        #region - Framework.IFrameworkApplication Protected Method -

        public IFrameworkDirectoryProvider DirectoryProvider {
            get;private set;
        }

        public IFrameworkApplicationInfoProvider ApplicationInfoProvider {
            get;private set;
        }

        public IFrameworkApplicationShutdownHandler ApplicationShutdownHandler {
            get {
                Contract.Ensures( Contract.Result<IFrameworkApplicationShutdownHandler>() != null );

                // A handler set on the application is the one returned. Without one, tries the name
                // "Framework.ApplicationShutdownHandler" first and falls back to
                // "Framework.DefaultApplicationShutdownHandler" only when the first lookup yields
                // null. The lookup runs on every read.
                return _shutdownHandler ??
                    ServiceLocator.Current.GetInstance<IFrameworkApplicationShutdownHandler>( "Framework.ApplicationShutdownHandler" ) ??
                    ServiceLocator.Current.GetInstance<IFrameworkApplicationShutdownHandler>( "Framework.DefaultApplicationShutdownHandler" );
            }
            set {
                Contract.Requires<ArgumentNullException>( value != null );
                _shutdownHandler = value;
            }
        }
        #endregion - Framework.IFrameworkApplication Protected Method -

        #region - Framework.FrameworkApplication Private Method -

        private void OnDomainUnload( object sender, EventArgs e ) {
            s_log.Debug( CultureInfo.InvariantCulture, m => m( "Application Domain unloading ..." ) );

            if( _domainUnloadHandler != null ) {
                // Detaches itself before exiting, so one subscription leads to exactly one exit.
                AppDomain.CurrentDomain.DomainUnload    -= _domainUnloadHandler;
            }
            
            ExitFramework();
        }

        #endregion - Framework.FrameworkApplication Private Method -

        #region - Framework.FrameworkApplication Protected Method -

        private bool InitFramework() {
            // Always returns true, so ExecFramework always runs after it.
            return true;
        }

        private void ExecFramework( RunMode runMode ) {
            try {
                s_log.Debug( CultureInfo.InvariantCulture, m => m( "Executing entry point command ..." ) );

                EntryPointCommand.Execute( runMode, LoadProgress );
                
                s_log.Debug( CultureInfo.InvariantCulture, m => m( "Executing entry point command done." ) );
            }
            catch( Exception exception ) {
                // The failure is logged as fatal before it is decided whether handlers consume it
                // or it propagates.
                s_log.Fatal( CultureInfo.InvariantCulture, m => m( "Executing entry point command failed!", exception ) );

                if( OnException != null ) {
                    OnException( this, new ExceptionEventArgs( exception ) );
                }
                else {
                    // Without handlers the exception is rethrown with its original stack. In
                    // Application mode it leaves Run after the finally block has run.
                    throw;
                }
            }
        }

        private void ExitFramework() {
        }

        #endregion - Framework.FrameworkApplication Protected Method -
    }
}
