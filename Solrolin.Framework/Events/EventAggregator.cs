namespace Solrolin.Framework.Events
{
   using System;
   using System.Collections.Generic;

   /// <summary>
   ///   Hands out one instance of each event type, created on first request.
   /// </summary>
   public class EventAggregator : IEventAggregator
   {
      private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();

      public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
      {
         lock (_events)
         {
            EventBase @event;
            if (!_events.TryGetValue(typeof(TEventType), out @event))
            {
               @event = new TEventType();
               _events.Add(typeof(TEventType), @event);
            }

            return (TEventType)@event;
         }
      }
   }
}
