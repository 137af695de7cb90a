namespace Solrolin.Framework.Events
{
   using System.ComponentModel;
   using Solrolin.Framework.Validation;

   /// <summary>
   ///   A event handler delegate for removing a strong reference handler.
   /// </summary>
   /// <param name="eventHandler">The event handler delegate.</param>
   public delegate void PropertyChangedEventHandlerUnregisterCallback ( [NotNull] PropertyChangedEventHandler eventHandler );
}
