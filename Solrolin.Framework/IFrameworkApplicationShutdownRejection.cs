namespace Solrolin.Framework
{
   using Solrolin.Framework.Validation;

   /// <summary> Describes a rejection message while shutting down. </summary>
   public interface IFrameworkApplicationShutdownRejection
   {
      /// <summary> Gets the message. </summary>
      /// <value> The message. Can be <see langword="null" />. </value>
      [CanBeNull]
      string Message { get; }
   }
}
