namespace Solrolin.Framework.Events
{
   using System;
   using Solrolin.Framework.Validation;

   /// <summary>
   ///    Defines a weak reference interface for a handler.
   /// </summary>
   /// <seealso cref="WeakEventHandlerManager"/>
   /// <seealso cref="WeakEventHandlerManager.RemoveWeakReferenceEventHandler"/>
   /// <seealso cref="WeakEventHandlerManager.UnregisterEventHandler{TEventArgs}"/>
   /// <seealso cref="WeakEventHandlerManager.AddWeakReferenceEventHandler"/>
   /// <seealso cref="WeakEventHandlerManager.RegisterEventHandler{TEventArgs}"/>    
   public interface IWeakEventHandler
   {
      /// <summary>
      ///    Gets the handler.
      /// </summary>
      /// <value>The handler.</value>
      [NotNull]
      EventHandler Handler { get; }
   }
}
