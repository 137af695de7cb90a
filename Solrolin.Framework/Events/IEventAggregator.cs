namespace Solrolin.Framework.Events
{
   using Solrolin.Framework.Validation;

   /// <summary>
   /// Defines a class that manages publication and subscription to events.
   /// </summary>
   public interface IEventAggregator
   {
      /// <summary>
      /// Gets an instance of the event managed by this <see cref="IEventAggregator"/>. 
      /// The returned <typeparamref name="TEventType"/> instance is unique for each 
      /// <see cref="IEventAggregator"/> (in other words, for each Prism application).
      /// </summary>
      /// <typeparam name="TEventType">The type of event to get. This must inherit from <see cref="EventBase"/>.</typeparam>
      /// <returns>A <typeparamref name="TEventType"/> instance.</returns>
      [NotNull]
      TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
   }
}
