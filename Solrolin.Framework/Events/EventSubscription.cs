/*
 * The default subscription: the subscriber's action, an optional filter and an optional dispatch
 * thread. Its execution strategy applies the filter and runs the action on the publisher's thread
 * or through the dispatch thread; it is null once a weakly held action has been collected.
 */
namespace Solrolin.Framework.Events
{
   using System;

   public class EventSubscription<TPayload> : IEventSubscription<TPayload>
   {
      private readonly IDelegateReference _action;
      private readonly Predicate<TPayload> _filter;
      private readonly DispatchThread _dispatcher;

      public EventSubscription(IDelegateReference action, Predicate<TPayload> filter, DispatchThread dispatcher)
      {
         _action = action;
         _filter = filter;
         _dispatcher = dispatcher;
      }

      public SubscriptionToken SubscriptionToken { get; set; }

      public Action<TPayload> GetExecutionStrategy()
      {
         var action = (Action<TPayload>)_action.Target;
         if (action == null)
            return null;

         return payload =>
         {
            if (_filter != null && !_filter(payload))
               return;

            if (_dispatcher == null)
               action(payload);
            else
               _dispatcher.Dispatch(() => action(payload));
         };
      }
   }
}
