/*
 * Covers EventAggregator and Event<T>. GetEvent returns one instance for each event type. A
 * subscription with a filter receives only matching payloads. A subscription given a
 * DispatchThread type hands delivery to that thread's Dispatch. A subscription made without the
 * second argument true lets the subscriber be dropped once it is collected. Contains and
 * Unsubscribe identify each subscription by its SubscriptionToken.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Solrolin.Framework.Events;
using Xunit;

namespace Solrolin.Tests
{
    public class EventAggregatorTests
    {
        public class TextEvent : Event<string> { }

        public class OtherEvent : Event<string> { }

        private class Subscriber
        {
            public readonly List<string> Received;
            public Subscriber(List<string> received) { Received = received; }
            public void OnText(string text) { Received.Add(text); }
        }

        private class QueuedThread : DispatchThread
        {
            /// <summary>
            /// Static, so every QueuedThread shares this queue, and the dispatch test runs whatever
            /// has been queued so far.
            /// </summary>
            public static readonly List<Action> Queue = new List<Action>();
            /// <summary>
            /// Stores the action instead of running it, so Publish returns before the subscriber
            /// sees the payload.
            /// </summary>
            public override void Dispatch(Action action) { Queue.Add(action); }
        }

        [Fact]
        public void SubscribersReceiveFilteredPayloadsUntilTheyUnsubscribe()
        {
            var aggregator = new EventAggregator();
            var textEvent = aggregator.GetEvent<TextEvent>();
            Assert.Same(textEvent, aggregator.GetEvent<TextEvent>());
            Assert.NotSame(textEvent, aggregator.GetEvent<OtherEvent>());

            var all = new List<string>();
            var shortOnes = new List<string>();
            var allToken = textEvent.Subscribe(all.Add, true);
            // The filter passes payloads shorter than four characters: "one" and "two" get
            // through, "three" does not.
            var shortToken = textEvent.Subscribe(shortOnes.Add, true, text => text.Length < 4);
            Assert.True(textEvent.Contains(allToken));

            textEvent.Publish("one");
            textEvent.Publish("three");
            // "two" is published after this line, so only the filtered subscriber receives it.
            textEvent.Unsubscribe(allToken);
            textEvent.Publish("two");

            Assert.False(textEvent.Contains(allToken));
            Assert.True(textEvent.Contains(shortToken));
            Assert.Equal(new[] { "one", "three" }, all);
            Assert.Equal(new[] { "one", "two" }, shortOnes);
        }

        [Fact]
        public void ADispatchThreadRunsTheAction()
        {
            var textEvent = new TextEvent();
            var received = new List<string>();
            textEvent.Subscribe<QueuedThread>(received.Add, true);

            textEvent.Publish("later");
            Assert.Empty(received);
            QueuedThread.Queue.ForEach(action => action());
            Assert.Equal(new[] { "later" }, received);
        }

        /// <summary>
        /// NoInlining keeps the Subscriber created here referenced only within this method's frame.
        /// After the call returns nothing in the test holds it, so the collector can reclaim it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static SubscriptionToken SubscribeWeakly(TextEvent textEvent, List<string> received)
        {
            return textEvent.Subscribe(new Subscriber(received).OnText);
        }

        [Fact]
        public void AWeakSubscriberIsDroppedOnceCollected()
        {
            var textEvent = new TextEvent();
            var received = new List<string>();
            var kept = new Subscriber(received);
            textEvent.Subscribe(kept.OnText);
            var token = SubscribeWeakly(textEvent, received);

            // A single collection may not reclaim the subscriber. Up to three rounds each collect,
            // wait for finalizers and publish, and the loop stops as soon as the token is gone.
            for (var i = 0; i < 3 && textEvent.Contains(token); i++)
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                textEvent.Publish("after collect");
            }

            Assert.False(textEvent.Contains(token));
            // Keeps the strongly referenced subscriber alive to the end, so only the weak one can
            // be collected.
            GC.KeepAlive(kept);
        }
    }
}
