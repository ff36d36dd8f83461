// Stand-in for the Unity engine: the player loop. It keeps the live objects, sends the messages that Unity
// sends (by reflection), runs coroutines and invokes on simulated time, and destroys objects at the end of a frame.
// It is the host's side of the stand-in: the console player and the tests drive it through Frame and Wait.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<Component> _components = new List<Component>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> _invokes = new List<InvokeEntry>();
        private static readonly List<KeyValuePair<Object, float>> _destroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly HashSet<GameObject> _persistent = new HashSet<GameObject>();
        private static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();
        private static readonly object EndOfFrame = new object();

        /// <summary>Exceptions logged from messages and callbacks; the frame goes on after each.</summary>
        public static int ExceptionCount { get; internal set; }

        /// <summary>Per-frame work of the plug-in stand-ins (timers, tweens, animations), run after Update; an exception in one is logged and the frame goes on.</summary>
        public static event Action FrameUpdate;

        /// <summary>Runs after LateUpdate: the 2D trigger checks.</summary>
        internal static event Action PhysicsUpdate;

        private sealed class InvokeEntry
        {
            public MonoBehaviour Target;
            public string Method;
            public float Time;
            public float Repeat;
        }

        private sealed class WaitUntilTime
        {
            public float Time;
        }

        internal static void Register(GameObject go) => _objects.Add(go);

        internal static IEnumerable<GameObject> AllObjects() => _objects.Where(g => !g.destroyed).ToList();

        public static IEnumerable<GameObject> Roots() => _objects.Where(g => !g.destroyed && g.transform.parent == null).ToList();

        internal static bool IsPersistent(GameObject go) => _persistent.Contains(go);

        public static string PathOf(GameObject go)
        {
            var names = new List<string>();
            for (var t = go.transform; t != null; t = t.parent)
            {
                names.Insert(0, t.name);
            }
            return string.Join("/", names);
        }

        internal static IEnumerable<Component> Subtree(GameObject go, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                yield break;
            }
            foreach (var c in go.components.ToList())
            {
                if (!c.destroyed)
                {
                    yield return c;
                }
            }
            foreach (var child in go.transform.children.ToList())
            {
                if (includeInactive || child.gameObject.activeSelf)
                {
                    foreach (var c in Subtree(child.gameObject, includeInactive))
                    {
                        yield return c;
                    }
                }
            }
        }

        private static IEnumerable<GameObject> SubtreeObjects(GameObject go)
        {
            yield return go;
            foreach (var child in go.transform.children.ToList())
            {
                foreach (var g in SubtreeObjects(child.gameObject))
                {
                    yield return g;
                }
            }
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            foreach (var go in _objects.ToList())
            {
                if (go.destroyed || go.transform.root.gameObject.asset || (!includeInactive && !go.activeInHierarchy))
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                }
                foreach (var c in go.components.ToList())
                {
                    if (!c.destroyed && type.IsInstanceOfType(c))
                    {
                        yield return c;
                    }
                }
            }
        }

        // ---- messages ----

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            if (_methods.TryGetValue(key, out var cached))
            {
                return cached;
            }
            MethodInfo found = null;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1)
                    .OrderBy(m => m.GetParameters().Length)
                    .FirstOrDefault();
                if (found != null)
                {
                    break;
                }
            }
            _methods[key] = found;
            return found;
        }

        internal static void CallMessage(Component target, string name, object arg = null)
        {
            if (target.destroyed)
            {
                return;
            }
            var method = FindMethod(target.GetType(), name);
            if (method == null)
            {
                return;
            }
            var parameters = method.GetParameters();
            if (parameters.Length == 1 && arg != null && !parameters[0].ParameterType.IsInstanceOfType(arg))
            {
                return;
            }
            Guard(() =>
            {
                var result = method.Invoke(target, parameters.Length == 0 ? null : new[] { arg });
                if (result is IEnumerator routine && target is MonoBehaviour mb)
                {
                    StartCoroutine(mb, routine);
                }
            });
        }

        /// <summary>Runs a callback as Unity runs game code: an exception is logged and counted, and the caller goes on.</summary>
        public static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null)
                {
                    e = e.InnerException;
                }
                Debug.LogException(e);
            }
        }

        internal static void ComponentAdded(Component component)
        {
            _components.Add(component);
            if (component.gameObject.activeInHierarchy)
            {
                Wake(component);
            }
        }

        private static void Wake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                CallMessage(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && !c.destroyed && c.gameObject.activeInHierarchy && !c.enableCalled)
            {
                c.enableCalled = true;
                CallMessage(c, "OnEnable");
            }
        }

        private static void Sleep(Component c)
        {
            if (c.enableCalled)
            {
                c.enableCalled = false;
                CallMessage(c, "OnDisable");
            }
        }

        internal static void ActiveChanged(GameObject go, bool isActive)
        {
            foreach (var g in SubtreeObjects(go).ToList())
            {
                if (g.activeInHierarchy != isActive)
                {
                    continue;
                }
                foreach (var c in g.components.ToList())
                {
                    if (isActive)
                    {
                        Wake(c);
                    }
                    else
                    {
                        Sleep(c);
                        if (c is MonoBehaviour mb)
                        {
                            StopAllCoroutines(mb);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The body is empty, so moving an object under an inactive parent, or out from under one,
        /// sends no OnEnable or OnDisable here even though its activeInHierarchy changes; Unity
        /// sends those messages when a reparent changes an object's active state.
        /// </summary>
        internal static void ParentChanged(GameObject go)
        {
        }

        internal static void EnabledChanged(Behaviour b, bool enabled)
        {
            if (!b.gameObject.activeInHierarchy)
            {
                return;
            }
            if (enabled)
            {
                Wake(b);
            }
            else
            {
                Sleep(b);
            }
        }

        // ---- destruction ----

        internal static void Destroy(Object obj, float delay)
        {
            if (obj is null)
            {
                return;
            }
            _destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy)
                {
                    foreach (var c in Subtree(go, false).ToList())
                    {
                        Sleep(c);
                    }
                }
                foreach (var g in SubtreeObjects(go).Reverse().ToList())
                {
                    foreach (var c in g.components.ToList())
                    {
                        if (c.awoken)
                        {
                            CallMessage(c, "OnDestroy");
                        }
                        Kill(c);
                    }
                    Kill(g);
                    _persistent.Remove(g);
                }
                go.transform.SetParent(null, false);
                _objects.RemoveAll(g => g.destroyed);
            }
            else if (obj is Component c)
            {
                // Destroying a Transform is silently ignored here; Unity also refuses to destroy
                // it, but logs an error saying so.
                if (c is Transform)
                {
                    return;
                }
                Sleep(c);
                if (c.awoken)
                {
                    CallMessage(c, "OnDestroy");
                }
                Kill(c);
                c.gameObject.components.Remove(c);
            }
            else
            {
                Kill(obj);
            }
        }

        private static void Kill(Object obj)
        {
            obj.destroyed = true;
            if (obj is MonoBehaviour mb)
            {
                StopAllCoroutines(mb);
                CancelInvoke(mb, null);
            }
            if (obj is Component c)
            {
                _components.Remove(c);
            }
            var callbacks = obj.onDestroyed;
            obj.onDestroyed = null;
            if (callbacks != null)
            {
                Guard(callbacks);
            }
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                _persistent.Add(go.transform.root.gameObject);
            }
        }

        /// <summary>Destroys every root object that was not kept with DontDestroyOnLoad (a scene change).</summary>
        internal static void UnloadScene()
        {
            foreach (var root in Roots())
            {
                if (!_persistent.Contains(root))
                {
                    DestroyNow(root);
                }
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine);
            _coroutines.Add(co);
            Step(co);
            return co;
        }

        private static void Step(Coroutine co)
        {
            co.waitingOn = null;
            while (!co.done)
            {
                if (co.stack.Count == 0)
                {
                    Finish(co);
                    return;
                }
                var top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.done)
                {
                    return;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    continue;
                }
                var yielded = top.Current;
                switch (yielded)
                {
                    case null:
                        return;
                    case WaitForSeconds wait:
                        co.waitingOn = new WaitUntilTime { Time = Time.time + wait.seconds };
                        return;
                    case WaitForEndOfFrame _:
                        co.waitingOn = EndOfFrame;
                        return;
                    case Coroutine other:
                        if (!other.done)
                        {
                            co.waitingOn = other;
                            return;
                        }
                        continue;
                    case CustomYieldInstruction custom:
                        co.waitingOn = custom;
                        return;
                    case IEnumerator nested:
                        co.stack.Push(nested);
                        continue;
                    default:
                        return;
                }
            }
        }

        private static void Finish(Coroutine co)
        {
            co.done = true;
            co.stack.Clear();
            _coroutines.Remove(co);
        }

        private static bool Ready(Coroutine co, bool endOfFrame)
        {
            switch (co.waitingOn)
            {
                case null:
                    return !endOfFrame;
                case WaitUntilTime wait:
                    return !endOfFrame && Time.time >= wait.Time - 1e-5f;
                case Coroutine other:
                    return !endOfFrame && other.done;
                case CustomYieldInstruction custom:
                    return !endOfFrame && !custom.keepWaiting;
                default:
                    return endOfFrame && co.waitingOn == EndOfFrame;
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in _coroutines.ToList())
            {
                if (co.done)
                {
                    continue;
                }
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                {
                    Finish(co);
                    continue;
                }
                if (Ready(co, endOfFrame))
                {
                    Step(co);
                }
            }
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && routine.owner == owner)
            {
                Finish(routine);
            }
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var co in _coroutines.Where(c => c.owner == owner && c.root == routine).ToList())
            {
                Finish(co);
            }
        }

        internal static void StopCoroutine(MonoBehaviour owner, string methodName)
        {
            foreach (var co in _coroutines.Where(c => c.owner == owner && c.root.GetType().Name.Contains("<" + methodName + ">")).ToList())
            {
                Finish(co);
            }
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (var co in _coroutines.Where(c => c.owner == owner).ToList())
            {
                Finish(co);
            }
        }

        // ---- invokes ----

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
        {
            _invokes.Add(new InvokeEntry { Target = target, Method = method, Time = Time.time + time, Repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            _invokes.RemoveAll(i => i.Target == (object)target && (method == null || i.Method == method));
        }

        internal static bool IsInvoking(MonoBehaviour target, string method)
        {
            return _invokes.Any(i => i.Target == (object)target && (method == null || i.Method == method));
        }

        private static void RunInvokes()
        {
            foreach (var entry in _invokes.ToList())
            {
                if (!_invokes.Contains(entry) || Time.time < entry.Time - 1e-5f)
                {
                    continue;
                }
                if (entry.Repeat > 0)
                {
                    entry.Time += entry.Repeat;
                }
                else
                {
                    _invokes.Remove(entry);
                }
                if (!entry.Target.destroyed)
                {
                    CallMessage(entry.Target, entry.Method);
                }
            }
        }

        // ---- the frame ----

        /// <summary>Runs one frame: Start, Update, plug-in ticks, invokes, coroutines, LateUpdate, triggers,
        /// end-of-frame coroutines, then the destroys that are due; simulated time then moves on by one deltaTime.</summary>
        public static void Frame()
        {
            Time.BeginFrame();
            RunStarts();
            // The frame sends Start, Update and LateUpdate but has no fixed step, so FixedUpdate
            // is never sent by the loop here, unlike Unity, which calls it on its fixed timestep
            // before Update.
            foreach (var c in _components.ToList())
            {
                if (c is MonoBehaviour mb && mb.started && mb.isActiveAndEnabled && !mb.destroyed)
                {
                    CallMessage(mb, "Update");
                }
            }
            foreach (Action tick in FrameUpdate?.GetInvocationList() ?? Array.Empty<Delegate>())
            {
                Guard(tick);
            }
            RunInvokes();
            RunCoroutines(false);
            foreach (var c in _components.ToList())
            {
                if (c is MonoBehaviour mb && mb.started && mb.isActiveAndEnabled && !mb.destroyed)
                {
                    CallMessage(mb, "LateUpdate");
                }
            }
            // The 2D trigger checks run once per frame, after LateUpdate, whereas Unity runs
            // physics and its trigger messages in the fixed step, before Update.
            PhysicsUpdate?.Invoke();
            RunCoroutines(true);
            foreach (var entry in _destroyQueue.ToList())
            {
                if (Time.time >= entry.Value - 1e-5f)
                {
                    _destroyQueue.Remove(entry);
                    DestroyNow(entry.Key);
                }
            }
            Time.EndFrame();
        }

        private static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (var c in _components.ToList())
                {
                    if (c is MonoBehaviour mb && !mb.started && mb.awoken && mb.isActiveAndEnabled && !mb.destroyed)
                    {
                        mb.started = true;
                        any = true;
                        CallMessage(mb, "Start");
                    }
                }
            }
        }

        /// <summary>Runs frames until the given simulated seconds have passed.</summary>
        public static void Wait(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Ceiling(seconds / Time.FrameTime - 1e-4));
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        /// <summary>Sends OnApplicationFocus (or another message) to every live component, as the host does.</summary>
        public static void Broadcast(string message, object arg = null)
        {
            foreach (var c in _components.ToList())
            {
                if (c.gameObject.activeInHierarchy)
                {
                    CallMessage(c, message, arg);
                }
            }
        }

        /// <summary>Finds a loaded type by its full name (or its short name) among the game's and the stand-ins' assemblies.</summary>
        public static Type FindType(string name)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                var type = assembly.GetType(name, false);
                if (type != null)
                {
                    return type;
                }
            }
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                var match = types.FirstOrDefault(t => t.Name == name);
                if (match != null)
                {
                    return match;
                }
            }
            return null;
        }
    }
}
