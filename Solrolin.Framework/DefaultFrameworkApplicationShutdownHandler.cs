/*
 * Decides whether the application may shut down by asking each ShutdownRequest subscriber in turn
 * through one shared context object. The first subscriber that rejects ends the poll and makes
 * CanClose return false. When all accept, every task recorded as a repulse is logged and executed,
 * and true is returned. With no subscribers the answer is always true.
 */
namespace Solrolin.Framework {
    using System;
    using System.Globalization;
    using Common.Logging;

    /// <summary>
    /// Represents a default framework application shutdown handler.
    /// </summary>
    public class DefaultFrameworkApplicationShutdownHandler : IFrameworkApplicationShutdownHandler {
        private static readonly ILog            s_log = LogManager.GetCurrentClassLogger();

        #region - IFrameworkApplicationShutdownHandler -
        public bool CanClose() {
            if( ShutdownRequest != null ) {
                var context = new FrameworkApplicationShutdownContext();
                var args    = new FrameworkApplicationShutdownRequestEventArgs( context );

                // Handlers are invoked one at a time, not through the combined delegate, so the
                // context can be checked after each and later handlers skipped after a rejection.
                // Because MethodInfo.Invoke is used, a handler's exception arrives wrapped in
                // TargetInvocationException.
                foreach( var handlerFunction in ShutdownRequest.GetInvocationList() ) {
                    handlerFunction.Method.Invoke( handlerFunction.Target, new object[] { this, args } );

                    if( context.IsRejected ) {
                        if( context.Rejection.Message != null )
                            s_log.Warn( CultureInfo.InvariantCulture, m => m( context.Rejection.Message ) );

                        return false;
                    }
                }

                // Repulse tasks run only after every handler has accepted, in the order the
                // context yields them. Each is logged only when both its name and its info are
                // non-empty, but it is executed either way.
                if( context.IsRepulsed ) {
                    foreach( var info in context.Repulses ) {
                        if( !string.IsNullOrEmpty( info.Name ) && !string.IsNullOrEmpty( info.Info ) ) {
                            s_log.Info( string.Format( "{0}: {1}", info.Name, info.Info ) );
                        }
                        info.Task.Execute();
                    }
                }
            }

            return true;
        }

        public event EventHandler<FrameworkApplicationShutdownRequestEventArgs> ShutdownRequest;
        #endregion - IFrameworkApplicationShutdownHandler -
    }
}
