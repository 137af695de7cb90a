/*
 * The base of every event the aggregator manages: keeps the subscriptions, publishes a payload to
 * each live one and drops those whose subscriber has been collected.
 */
namespace Solrolin.Framework.Events
{
   using System;
   using System.Collections.Generic;
   using System.Linq;

   public abstract class EventBase
   {
      private readonly List<IEventSubscription> _subscriptions = new List<IEventSubscription>();

      public void Unsubscribe(SubscriptionToken token)
      {
         lock (_subscriptions)
            _subscriptions.RemoveAll(subscription => subscription.SubscriptionToken == token);
      }

      public bool Contains(SubscriptionToken token)
      {
         lock (_subscriptions)
            return _subscriptions.Any(subscription => subscription.SubscriptionToken == token);
      }

      protected SubscriptionToken InternalSubscribe(IEventSubscription subscription)
      {
         subscription.SubscriptionToken = new SubscriptionToken();
         lock (_subscriptions)
            _subscriptions.Add(subscription);
         return subscription.SubscriptionToken;
      }

      protected void InternalPublish<TPayload>(TPayload payload)
      {
         var strategies = new List<Action<TPayload>>();
         lock (_subscriptions)
         {
            foreach (var subscription in _subscriptions.ToList())
            {
               var strategy = ((IEventSubscription<TPayload>)subscription).GetExecutionStrategy();
               if (strategy == null)
                  _subscriptions.Remove(subscription);
               else
                  strategies.Add(strategy);
            }
         }

         // The actions run outside the lock, so a subscriber may subscribe or unsubscribe.
         foreach (var strategy in strategies)
            strategy(payload);
      }
   }
}
