// Stand-in for Prism.Forms' Prism.Events.EventBase (the library is not served here).
using System;
using System.Collections.Generic;

namespace Prism.Events
{
    /// <summary>
    /// Keeps an event's subscribers (strong references) in subscription order.
    /// </summary>
    public abstract class EventBase
    {
        private readonly List<Delegate> _subscribers = new List<Delegate>();

        protected void InternalSubscribe(Delegate subscriber)
        {
            if (subscriber == null)
                throw new ArgumentNullException(nameof(subscriber));
            lock (_subscribers)
                _subscribers.Add(subscriber);
        }

        /// <summary>
        /// Removes the first subscriber equal to the given delegate: a method group passed again
        /// is a new delegate instance, but an equal one.
        /// </summary>
        protected void InternalUnsubscribe(Delegate subscriber)
        {
            lock (_subscribers)
            {
                int index = _subscribers.FindIndex(s => s.Equals(subscriber));
                if (index >= 0)
                    _subscribers.RemoveAt(index);
            }
        }

        /// <summary>
        /// A copy of the subscribers, so that a handler can subscribe or unsubscribe while the
        /// event is published.
        /// </summary>
        protected Delegate[] GetSubscribers()
        {
            lock (_subscribers)
                return _subscribers.ToArray();
        }
    }
}
