// Stand-in for Prism.Forms' Prism.Events.PubSubEvent and PubSubEvent<TPayload> (the library is not served here).
using System;

namespace Prism.Events
{
    /// <summary>
    /// An event without payload; Publish calls the subscribers on the publisher's thread.
    /// </summary>
    public class PubSubEvent : EventBase
    {
        public void Subscribe(Action action) => InternalSubscribe(action);

        public void Unsubscribe(Action action) => InternalUnsubscribe(action);

        public void Publish()
        {
            foreach (Action subscriber in GetSubscribers())
                subscriber();
        }
    }

    /// <summary>
    /// An event with a payload; Publish calls the subscribers on the publisher's thread.
    /// </summary>
    public class PubSubEvent<TPayload> : EventBase
    {
        public void Subscribe(Action<TPayload> action) => InternalSubscribe(action);

        public void Unsubscribe(Action<TPayload> action) => InternalUnsubscribe(action);

        public void Publish(TPayload payload)
        {
            foreach (Action<TPayload> subscriber in GetSubscribers())
                subscriber(payload);
        }
    }
}
