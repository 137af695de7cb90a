namespace Solrolin.Framework.Events
{
   using Solrolin.Framework.Validation;

   /// <summary>
   /// Defines a method for executing a subscriber's actions. 
   /// This interface must be implemented by the <see cref="EventBase"/> derivatives to support publishing and subscription. 
   /// The <see cref="EventSubscription{TPayload}"/> class is the default implementation of a the <see cref="IEventSubscription"/>.
   /// </summary>
   public interface IEventSubscription
   {
      /// <summary>
      ///   Subscriber's Subscription Token
      /// </summary>
      SubscriptionToken SubscriptionToken { get; set; }
   }

   /// <summary>
   /// Defines a method for executing a subscriber's actions. 
   /// This interface must be implemented by the <see cref="EventBase"/> derivatives to support publishing and subscription. 
   /// The <see cref="EventSubscription{TPayload}"/> class is the default implementation of a the <see cref="IEventSubscription"/>.
   /// </summary>
   /// <typeparam name="TPayload">Event Payload Type</typeparam>
   public interface IEventSubscription<TPayload> : IEventSubscription
   {
      /// <summary>
      /// Gets the execution strategy for the publication.
      /// </summary>
      /// <returns>An <see cref="IDelegateReference"/> to the <see cref="Action{TPayload}"/> to invoke.</returns>
      [NotNull]
      System.Action<TPayload> GetExecutionStrategy();
   }
}
