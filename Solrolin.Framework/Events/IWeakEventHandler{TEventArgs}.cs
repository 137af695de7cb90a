namespace Solrolin.Framework.Events
{
   using System;
   using Solrolin.Framework.Validation;

   /// <summary>
   ///    Defines a weak reference interface for a generic handler.
   /// </summary>
   /// <typeparam name="TEventArgs">The generic event argument type.</typeparam>
   /// <seealso cref="WeakEventHandlerManager"/>
   /// <seealso cref="WeakEventHandlerManager.RemoveWeakReferenceEventHandler"/>
   /// <seealso cref="WeakEventHandlerManager.UnregisterEventHandler{TEventArgs}"/>
   /// <seealso cref="WeakEventHandlerManager.AddWeakReferenceEventHandler"/>
   /// <seealso cref="WeakEventHandlerManager.RegisterEventHandler{TEventArgs}"/>
   public interface IWeakEventHandler<TEventArgs> where TEventArgs : EventArgs
   {
      /// <summary>
      ///    Gets the handler.
      /// </summary>
      /// <value>The handler.</value>
      [NotNull]
      EventHandler<TEventArgs> Handler { get; }
   }
}
