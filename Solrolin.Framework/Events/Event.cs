/*
 * An event with a payload of type TPayload, as the aggregator hands it out. Derive a class per
 * event to get it from IEventAggregator.GetEvent.
 */
namespace Solrolin.Framework.Events
{
   using System;

   /// <summary>
   /// All Subscribe overloads end in the four-argument one. Their defaults are a weakly held
   /// action, no filter and no dispatch thread, which means the publisher's thread.
   /// </summary>
   public class Event<TPayload> : EventBase, IEvent<TPayload>
   {
      public SubscriptionToken Subscribe(Action<TPayload> action)
      {
         return Subscribe(action, false, null, null);
      }

      /// <summary>
      /// Each subscription gets its own new instance of the dispatch strategy.
      /// </summary>
      public SubscriptionToken Subscribe<TDispatchStrategy>(Action<TPayload> action) where TDispatchStrategy : DispatchThread, new()
      {
         return Subscribe(action, false, null, new TDispatchStrategy());
      }

      /// <summary>
      /// With false, only the action's target is held, and weakly. A lambda whose closure nothing
      /// else references can be collected, and the subscription then drops on a later publish. Pass
      /// true for such actions.
      /// </summary>
      public SubscriptionToken Subscribe(Action<TPayload> action, bool keepSubscriberReferenceAlive)
      {
         return Subscribe(action, keepSubscriberReferenceAlive, null, null);
      }

      public SubscriptionToken Subscribe<TDispatchStrategy>(Action<TPayload> action, bool keepSubscriberReferenceAlive) where TDispatchStrategy : DispatchThread, new()
      {
         return Subscribe(action, keepSubscriberReferenceAlive, null, new TDispatchStrategy());
      }

      /// <summary>
      /// The filter is tested on each publish before dispatch; payloads it rejects never reach the
      /// action.
      /// </summary>
      public SubscriptionToken Subscribe(Action<TPayload> action, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter)
      {
         return Subscribe(action, keepSubscriberReferenceAlive, filter, null);
      }

      public SubscriptionToken Subscribe<TDispatchStrategy>(Action<TPayload> action, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter) where TDispatchStrategy : DispatchThread, new()
      {
         return Subscribe(action, keepSubscriberReferenceAlive, filter, new TDispatchStrategy());
      }

      public SubscriptionToken Subscribe(Action<TPayload> action, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter, DispatchThread dispatcher)
      {
         // A null action is rejected before anything is stored, so no subscription exists without
         // one.
         if (action == null)
            throw new ArgumentNullException("action");

         // InternalSubscribe assigns the new token and stores the subscription; the token is the
         // only handle for Unsubscribe and Contains.
         return InternalSubscribe(new EventSubscription<TPayload>(new DelegateReference(action, keepSubscriberReferenceAlive), filter, dispatcher));
      }

      public void Publish(TPayload payload)
      {
         // Runs on the caller's thread. Subscribers without a dispatch thread finish before
         // Publish returns.
         InternalPublish(payload);
      }
   }
}
