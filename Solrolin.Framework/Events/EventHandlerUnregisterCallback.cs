namespace Solrolin.Framework.Events
{
   using System;

   /// <summary>
   ///   A event handler delegate for removing a strong reference handler.
   /// </summary>
   /// <param name="eventHandler">The event handler delegate.</param>
   public delegate void EventHandlerUnregisterCallback ( EventHandler eventHandler );
}
