// Stand-in for the Unity engine: GameObject, its components and its place in the hierarchy.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        /// <summary>A blank object standing for what a scene or prefab held: it grants what is asked of it.</summary>
        internal bool placeholder;
        /// <summary>A prefab or other asset: not in the scene, receives no messages; Instantiate makes live copies.</summary>
        internal bool asset;
        private readonly RectTransform _transform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (var type in components)
            {
                AddComponent(type);
            }
        }

        internal GameObject(string name, bool register)
        {
            this.name = name;
            // Every object gets a RectTransform here, so each transform can be cast to
            // RectTransform, unlike Unity, where a new GameObject has a plain Transform unless it
            // is built as a UI object.
            _transform = new RectTransform();
            _transform.Attach(this);
            components.Add(_transform);
            if (register)
            {
                Engine.Register(this);
            }
        }

        public Transform transform => _transform;

        public GameObject gameObject => this;

        /// <summary>
        /// Any string is taken as a tag here, and CompareTag and the tag searches accept any string
        /// too; Unity throws when a tag is not defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public int layer { get; set; }

        public bool activeSelf => activeSelfFlag;

        public bool activeInHierarchy => !destroyed && !asset && activeSelfFlag && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy);

        public bool CompareTag(string value) => tag == value;

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value || destroyed)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            activeSelfFlag = value;
            bool isActive = activeInHierarchy;
            if (wasActive != isActive)
            {
                Engine.ActiveChanged(this, isActive);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return _transform;
            }
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(required.m_Type0) == null)
                {
                    AddComponent(required.m_Type0);
                }
            }
            var component = (Component)Activator.CreateInstance(type, true);
            component.Attach(this);
            components.Add(component);
            SceneData.FillNew(component);
            Engine.ComponentAdded(component);
            return component;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (var c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            if (placeholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !destroyed)
            {
                return AddComponent(type);
            }
            return null;
        }

        public Component GetComponent(string type) => components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type);

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponents<T>() => components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponents<T>());
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (var c in Engine.Subtree(this, includeInactive))
            {
                if (c is T t)
                {
                    return t;
                }
            }
            if (placeholder && typeof(Component).IsAssignableFrom(typeof(T)) && !typeof(T).IsAbstract)
            {
                return GetComponent<T>();
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive) => Engine.Subtree(this, includeInactive).OfType<T>().ToArray();

        public T GetComponentInParent<T>()
        {
            // The walk up the parents also returns components on inactive objects, unlike Unity's
            // GetComponentInParent and GetComponentsInParent without includeInactive, which return
            // only components on active GameObjects.
            for (var t = _transform; t != null; t = (RectTransform)t.parent)
            {
                var found = t.gameObject.components.FirstOrDefault(c => !c.destroyed && c is T);
                if (found != null)
                {
                    return (T)(object)found;
                }
            }
            return default;
        }

        public T[] GetComponentsInParent<T>()
        {
            var list = new List<T>();
            for (var t = _transform; t != null; t = (RectTransform)t.parent)
            {
                list.AddRange(t.gameObject.components.Where(c => !c.destroyed && c is T).Cast<T>());
            }
            return list.ToArray();
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null);

        public void SendMessage(string methodName, object value)
        {
            // When no component has the method, nothing is logged here; Unity's SendMessage and
            // BroadcastMessage default to requiring a receiver and log an error in that case.
            foreach (var c in components.ToList())
            {
                Engine.CallMessage(c, methodName, value);
            }
        }

        public void BroadcastMessage(string methodName)
        {
            foreach (var c in Engine.Subtree(this, false).ToList())
            {
                Engine.CallMessage(c, methodName, null);
            }
        }

        public static GameObject Find(string name)
        {
            return Engine.AllObjects().FirstOrDefault(g => g.activeInHierarchy && (g.name == name || Engine.PathOf(g) == name.TrimStart('/')));
        }

        public static GameObject FindWithTag(string tag) => Engine.AllObjects().FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);

        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);

        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.AllObjects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        private GameObject _gameObject;
        internal bool awoken;
        internal bool started;
        internal bool enableCalled;

        internal void Attach(GameObject owner)
        {
            _gameObject = owner;
        }

        public GameObject gameObject => _gameObject;

        public Transform transform => _gameObject.transform;

        public string tag
        {
            get => _gameObject.tag;
            set => _gameObject.tag = value;
        }

        public bool CompareTag(string value) => _gameObject.tag == value;

        public T GetComponent<T>() => _gameObject.GetComponent<T>();

        public Component GetComponent(Type type) => _gameObject.GetComponent(type);

        public bool TryGetComponent<T>(out T component) => _gameObject.TryGetComponent(out component);

        public T[] GetComponents<T>() => _gameObject.GetComponents<T>();

        public T GetComponentInChildren<T>() => _gameObject.GetComponentInChildren<T>();

        public T GetComponentInChildren<T>(bool includeInactive) => _gameObject.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>() => _gameObject.GetComponentsInChildren<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive) => _gameObject.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>() => _gameObject.GetComponentInParent<T>();

        public T[] GetComponentsInParent<T>() => _gameObject.GetComponentsInParent<T>();

        public void SendMessage(string methodName) => _gameObject.SendMessage(methodName);

        public void SendMessage(string methodName, object value) => _gameObject.SendMessage(methodName, value);

        public void BroadcastMessage(string methodName) => _gameObject.BroadcastMessage(methodName);
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;

        public bool enabled
        {
            get => enabledField;
            set
            {
                if (enabledField == value)
                {
                    return;
                }
                enabledField = value;
                Engine.EnabledChanged(this, value);
            }
        }

        public bool isActiveAndEnabled => enabledField && gameObject != null && gameObject.activeInHierarchy;
    }
}
