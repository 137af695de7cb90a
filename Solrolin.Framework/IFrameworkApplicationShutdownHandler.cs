namespace Solrolin.Framework
{
   /// <summary> Defines the handler for application shutdown related processing. </summary>
   public interface IFrameworkApplicationShutdownHandler
   {
      /// <summary> Determines whether the application can be closed. </summary>
      /// <returns> <see langword="true" /> if the application can be closed, otherwise <see langword="false" />. </returns>
      bool CanClose ();

      /// <summary> Occurs when a shutdown is requested. </summary>
      event System.EventHandler<FrameworkApplicationShutdownRequestEventArgs> ShutdownRequest;
   }
}
