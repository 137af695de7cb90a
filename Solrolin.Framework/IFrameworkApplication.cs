namespace Solrolin.Framework
{
   using System;
   using Solrolin.Framework.Validation;

   /// <summary> An interface which is implemented by any application running on the framework. </summary>
   public interface IFrameworkApplication
   {
      /// <summary> Gets the directory provider. </summary>
      /// <value> The directory provider. </value>
      [NotNull]
      IFrameworkDirectoryProvider DirectoryProvider { get; }

      /// <summary> Gets the application info provider. </summary>
      /// <value> The application info provider. </value>
      [NotNull]
      IFrameworkApplicationInfoProvider ApplicationInfoProvider { get; }

      /// <summary> Gets or sets the application shutdown handler. </summary>
      /// <value> The application shutdown handler. </value>
      /// <value> A value of <see langword="null" /> indicates that no application shutdown handler has been registered, yet. </value>
      [CanBeNull]
      IFrameworkApplicationShutdownHandler ApplicationShutdownHandler { get; set; }

      /// <summary>
      /// Runs the application.
      /// </summary>
      void Run ();

      /// <summary>
      /// Runs the application using the specified run mode.
      /// </summary>
      /// <param name="runMode">The run mode. Set to <see cref="RunMode.Application"/> to automatically create an application. 
      /// Set to <see cref="RunMode.Automated"/> when you want to manage the application and its instance.</param>
      void Run ( RunMode runMode );

      /// <summary>
      /// Checks if the application can be closed.
      /// </summary>
      /// <returns>True if the application can be closed; false otherwise.</returns>
      [Pure]
      bool CanClose ();

      /// <summary> Occurs when an exception occurred during dispatching. </summary>
      event EventHandler<ExceptionEventArgs> OnException;

      /// <summary> Adds an exception handler. </summary>
      /// <param name="handler">The handler. Set to <see langword="null" /> to register an empty exception handler.</param>
      [NotNull]
      IFrameworkApplication AddExceptionHandler ([CanBeNull] EventHandler<ExceptionEventArgs> handler);

      /// <summary> Removes an exception handler. </summary>
      /// <param name="handler">The handler.</param>
      [NotNull]
      IFrameworkApplication RemoveExceptionHandler ([NotNull] EventHandler<ExceptionEventArgs> handler);

      /// <summary>
      /// Sets the load progress
      /// </summary>
      /// <param name="loadProgress">The load progress provider.</param>
      [NotNull]
      IFrameworkApplication SetLoadProgress ([CanBeNull] ILoadProgress loadProgress );
   }
}
