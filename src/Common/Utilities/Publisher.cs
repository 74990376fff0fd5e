/*
 * In-process message bus keyed by message type: each closed type Publisher<T> has its own
 * subscriber list and lock. Publish copies the list and calls the handlers in order while holding
 * the lock. A handler that throws is logged and skipped, so the rest still run. Because the lock
 * is reentrant, a handler may subscribe or unsubscribe on the same thread without breaking the
 * loop. Adding a handler twice makes it run twice, and Unsubscribe removes one copy.
 */
using System;
using System.Collections.Generic;

namespace TalvaVel.Common.Utilities
{
    internal static class Publisher<T>
    {
        public static void Subscribe(Action<T> handler)
        {
            lock (_guard)
            {
                _subscribers.Add(handler);
            }
        }

        public static void Unsubscribe(Action<T> handler)
        {
            lock (_guard)
            {
                _subscribers.Remove(handler);
            }
        }

        public static void Publish(T message)
        {
            lock (_guard)
            {
                var snapshot = new List<Action<T>>(_subscribers);
                foreach (var subscriber in snapshot)
                {
                    try
                    {
                        subscriber.Invoke(message);
                    }
                    catch (Exception exception)
                    {
                        Logger.Error(exception);
                    }
                }
            }
        }

        private static readonly List<Action<T>> _subscribers
            = new List<Action<T>>();
        private static readonly object _guard = new object();
    }
}
