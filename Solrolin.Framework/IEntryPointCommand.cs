namespace Solrolin.Framework
{
   using Solrolin.Framework.Validation;

   /// <summary>
   ///   Command-Interface of the entry point of an application.
   /// </summary>
   public interface IEntryPointCommand
   {
      /// <summary> Executes the specified run mode. </summary>
      /// <param name="runMode">The run mode. Set to <see cref="RunMode.Application" /> to automatically create an application. Set to <see
      ///    cref="RunMode.Automated" /> when you want to manage the application and its instance.</param>
      /// <param name="loadProgress">The load progress.</param>
      void  Execute ( RunMode  runMode, [CanBeNull] ILoadProgress  loadProgress = null );
   }
}
