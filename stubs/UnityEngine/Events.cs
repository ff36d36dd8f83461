// Stand-in for the Unity engine: UnityEvent and UnityAction (listeners added at run time, and the calls a scene or
// prefab wires in the inspector: a component and its public method, with at most one fixed argument).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] internal List<(Object target, string method, string argument)> persistentCalls = new List<(Object, string, string)>();

        public int GetPersistentEventCount() => persistentCalls.Count;

        /// <summary>The inspector's calls, before the listeners added at run time.</summary>
        protected void InvokePersistentCalls()
        {
            foreach (var (target, method, argument) in persistentCalls.ToArray())
            {
                Engine.Guard(() =>
                {
                    var info = target.GetType().GetMethods().First(m => m.Name == method && m.GetParameters().Length == (argument == null ? 0 : 1));
                    var args = argument == null ? null : new[] { Convert.ChangeType(argument, info.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
                    info.Invoke(target, args);
                });
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => _listeners.Add(call);

        public void RemoveListener(UnityAction call) => _listeners.Remove(call);

        public void RemoveAllListeners() => _listeners.Clear();

        /// <summary>Calls each listener; an exception is logged and the next listener still runs, as in Unity.</summary>
        public void Invoke()
        {
            InvokePersistentCalls();
            foreach (var listener in _listeners.ToArray())
            {
                Engine.Guard(() => listener());
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => _listeners.Add(call);

        public void RemoveListener(UnityAction<T0> call) => _listeners.Remove(call);

        public void RemoveAllListeners() => _listeners.Clear();

        public void Invoke(T0 arg0)
        {
            InvokePersistentCalls();
            foreach (var listener in _listeners.ToArray())
            {
                Engine.Guard(() => listener(arg0));
            }
        }
    }
}
