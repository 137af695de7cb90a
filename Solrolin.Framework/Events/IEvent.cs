namespace Solrolin.Framework.Events
{
   using Solrolin.Framework.Validation;

   /// <summary> Defines the methods that can register, remove, and list subscribers, and publish events. </summary>
   /// <typeparam name="TPayload">Defines the type of message that will be sent to subscribers.</typeparam>
   public interface IEvent<TPayload>
   {
      /// <summary> Subscribes delegate to listen for published events on the current thread. </summary>
      /// <param name="action">Delegate to execute when Publish is called.</param>
      SubscriptionToken Subscribe([NotNull] System.Action<TPayload> action);

      /// <summary> Subscribes delegate to listen for published events on the dispatch thread. </summary>
      /// <param name="action">Delegate to execute when Publish is called.</param>
      SubscriptionToken Subscribe<TDispatchStrategy>([NotNull] System.Action<TPayload> action) where TDispatchStrategy : DispatchThread, new();

      /// <summary> Subscribes delegate to listen for published events on the current thread. </summary>
      /// <param name="action">Delegate to execute when Publish is called.</param>
      /// <param name="keepSubscriberReferenceAlive">When true stores a strong reference to the <see langword="delegate"/>, otherwise stores a <see
      ///    cref="System.WeakReference"/>.</param>
      SubscriptionToken Subscribe([NotNull] System.Action<TPayload> action, bool keepSubscriberReferenceAlive);

      /// <summary>
      /// Subscribes delegate to listen for published events on a thread defined by the <see cref="DispatchThread"/> delegate reference.
      /// </summary>
      /// <param name="action">Delegate to execute when Publish is called.</param>
      /// <param name="keepSubscriberReferenceAlive">When true stores a strong reference to the <see langword="delegate"/>, otherwise stores a <see
      ///    cref="System.WeakReference"/>.</param>
      SubscriptionToken Subscribe<TDispatchStrategy>([NotNull] System.Action<TPayload> action, bool keepSubscriberReferenceAlive) where TDispatchStrategy : DispatchThread, new();

      /// <summary> If this is overload is called, the default <see cref="ThreadOption.PublisherThread"/> will be used for dispatch the event. </summary>
      /// <param name="action">Delegate to execute when Publish is called.</param>
      /// <param name="keepSubscriberReferenceAlive">When true stores a strong reference to the <see langword="delegate"/>, otherwise stores a <see
      ///    cref="System.WeakReference"/>.</param>
      /// <param name="filter">A filter to determine if you really want to dispatch to current <see langword="delegate"/>.</param>
      SubscriptionToken Subscribe([NotNull] System.Action<TPayload> action, bool keepSubscriberReferenceAlive, System.Predicate<TPayload> filter);

      /// <summary> If this is overload is called, the action passed will be executed in a separate thread. </summary>
      /// <param name="action">Delegate to execute when Publish is called.</param>
      /// <param name="keepSubscriberReferenceAlive">When true stores a strong reference to the <see langword="delegate"/>, otherwise stores a <see
      ///    cref="System.WeakReference"/>.</param>
      /// <param name="filter">A filter to determine if you really want to dispatch to current <see langword="delegate"/>.</param>
      SubscriptionToken Subscribe<TDispatchStrategy>(
         [NotNull] System.Action<TPayload> action,
         bool keepSubscriberReferenceAlive,
         System.Predicate<TPayload> filter ) where TDispatchStrategy : DispatchThread, new();

      /// <summary> If this is overload is called, the action passed will be executed in a separate thread. </summary>
      /// <param name="action">Delegate to execute when Publish is called.</param>
      /// <param name="keepSubscriberReferenceAlive">When true stores a strong reference to the <see langword="delegate"/>, otherwise stores a <see
      ///    cref="System.WeakReference"/>.</param>
      /// <param name="filter">A filter to determine if you really want to dispatch to current <see langword="delegate"/>.</param>
      /// <param name="dispatcher">The dispatcher to dispatch the event in.</param>
      [NotNull]
      SubscriptionToken Subscribe(
         [NotNull] System.Action<TPayload> action,
         bool keepSubscriberReferenceAlive,
         System.Predicate<TPayload> filter,
         [NotNull] Events.DispatchThread dispatcher );

      /// <summary> Publishes a payload. Objects listening to this payload will be invoked. </summary>
      /// <param name="payload">Message to send to subscribers.</param>
      void Publish( [NotNull] TPayload payload );

      /// <summary> Removes a subscription. </summary>
      /// <param name="token">Token returned by <see cref="IEvent{TPayload}.Subscribe(System.Action{TPayload})"/>.</param>
      void Unsubscribe([NotNull] SubscriptionToken token);

      /// <summary> Checks if a subscription exists. </summary>
      /// <param name="token">Token returned by <see cref="IEvent{TPayload}.Subscribe(System.Action{TPayload})"/>.</param>
      bool Contains([NotNull] SubscriptionToken token);
   }
}
