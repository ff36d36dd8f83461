/*
 * Keeps a list of delegates per event type and casts each one back to Action<T> when dispatching.
 * The lookup key is typeof(T), the static type at the call. Dispatching a derived event through a
 * base-typed variable therefore reaches only the base type's listeners.
 */
using System;
using System.Collections.Generic;
using Common.Utilities;

namespace GameEvent
{
    /// <summary>
    /// Events by type: each dispatched event goes to the listeners added for its exact type, in the order they
    /// were added.
    /// </summary>
    public class EventDispatcher : Singleton<EventDispatcher>
    {
        private readonly Dictionary<Type, List<Delegate>> _listeners = new Dictionary<Type, List<Delegate>>();

        public void WarmUp()
        {
        }

        public void AddListener<T>(Action<T> listener)
        {
            if (!_listeners.TryGetValue(typeof(T), out var list))
            {
                list = new List<Delegate>();
                _listeners[typeof(T)] = list;
            }
            // Duplicates are not checked, so a delegate added twice runs twice per dispatch.
            list.Add(listener);
        }

        public void RemoveListener<T>(Action<T> listener)
        {
            if (_listeners.TryGetValue(typeof(T), out var list))
            {
                // Removes the first matching entry; an unknown type or delegate is ignored.
                list.Remove(listener);
            }
        }

        public void Dispatch<T>(T gameEvent)
        {
            if (_listeners.TryGetValue(typeof(T), out var list))
            {
                // Looping over a copy lets listeners add or remove listeners mid-dispatch. A
                // listener removed during a dispatch is still called in that round.
                foreach (var listener in list.ToArray())
                {
                    ((Action<T>)listener)(gameEvent);
                }
            }
        }
    }
}
