namespace Solrolin.Framework.Events
{
   using System;
   using Solrolin.Framework.Validation;

   /// <summary>
   ///    A event handler delegate which takes one parameter of the type System.EventArgs.
   /// </summary>
   /// <typeparam name="TEventArgs">The generic type of the System.EventArgs parameter.</typeparam>
   /// <param name="eventHandler">The event handler delegate.</param>
   /// <seealso cref="WeakEventHandlerManager"/>
   /// <seealso cref="WeakEventHandlerManager.RemoveWeakReferenceEventHandler"/>
   /// <seealso cref="WeakEventHandlerManager.UnregisterEventHandler{TEventArgs}"/>
   /// <seealso cref="WeakEventHandlerManager.AddWeakReferenceEventHandler"/>
   /// <seealso cref="WeakEventHandlerManager.RegisterEventHandler{TEventArgs}"/>
   public delegate void EventHandlerOfTUnregisterCallback<TEventArgs> ( [NotNull] EventHandler<TEventArgs> eventHandler ) where TEventArgs : EventArgs;
}
