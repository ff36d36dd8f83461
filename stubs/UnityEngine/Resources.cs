// Stand-in for the Unity engine: Resources (the game data in src/Resources, as JSON) and Instantiate's cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// isDone is always true and progress always 1 in this stub, unlike Unity, where an
        /// AsyncOperation reports a load that runs over several frames until it completes.
        /// </summary>
        public bool isDone => true;
        public float progress => 1f;
        public bool allowSceneActivation { get; set; } = true;
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

        private static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) => Load(path, null);

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        /// <summary>A .json file becomes its ScriptableObject (the call's type, else the file's "$type"), a .txt or .csv
        /// a TextAsset; with no file, a data asset is null and anything else (a prefab, a sprite) a blank placeholder.</summary>
        public static Object Load(string path, Type type)
        {
            string key = path + "|" + type;
            if (_loaded.TryGetValue(key, out var cached) && cached)
            {
                return cached;
            }
            var loaded = LoadFresh(path, type);
            if (loaded != null)
            {
                _loaded[key] = loaded;
            }
            return loaded;
        }

        private static Object LoadFresh(string path, Type type)
        {
            string file = Path.Combine(Root, path);
            string name = Path.GetFileName(path);
            if (File.Exists(file + ".json") && type == typeof(GameObject))
            {
                return SceneData.LoadPrefab(name, JObject.Parse(File.ReadAllText(file + ".json")));
            }
            if (File.Exists(file + ".json") && (type == null || typeof(ScriptableObject).IsAssignableFrom(type)))
            {
                var values = JObject.Parse(File.ReadAllText(file + ".json"));
                var assetType = type;
                if (values.TryGetValue("$type", out var typeName))
                {
                    var named = Engine.FindType((string)typeName);
                    if (named != null && (assetType == null || assetType.IsAssignableFrom(named)))
                    {
                        assetType = named;
                    }
                }
                if (assetType == null || assetType.IsAbstract)
                {
                    return null;
                }
                return SceneData.LoadAsset(assetType, values, name);
            }
            foreach (var extension in new[] { ".txt", ".csv", ".json", ".bytes" })
            {
                if (File.Exists(file + extension) && (type == null || type == typeof(TextAsset)))
                {
                    return new TextAsset(File.ReadAllText(file + extension)) { name = name };
                }
            }
            if (type != null && (typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(TextAsset)))
            {
                return null;
            }
            // With no file found, a load that names no type, GameObject or Object gives a blank
            // placeholder asset here, and the steps below give a new component or instance of the
            // asked type. Unity's Resources.Load gives null for any path it cannot find.
            if (type == null || type == typeof(GameObject) || type == typeof(Object))
            {
                return NewAsset(name);
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                return type.IsAbstract ? null : NewAsset(name).AddComponent(type);
            }
            if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null)
            {
                return null;
            }
            var blank = (Object)Activator.CreateInstance(type);
            blank.name = name;
            return blank;
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();

        public static Object[] LoadAll(string path) => LoadAll(path, null);

        public static Object[] LoadAll(string path, Type type)
        {
            string folder = Path.Combine(Root, path);
            if (!Directory.Exists(folder))
            {
                return new Object[0];
            }
            return Directory.GetFiles(folder)
                .OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Path.Combine(path, Path.GetFileNameWithoutExtension(f)))
                .Distinct()
                .Select(p => Load(p, type))
                .Where(o => o != null && (type == null || type.IsInstanceOfType(o)))
                .ToArray();
        }

        /// <summary>
        /// Nothing is unloaded in this stub: the returned operation is already finished. Unity's
        /// UnloadUnusedAssets frees loaded assets that nothing references any more.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();

        /// <summary>A blank prefab: an object outside the scene that grants what is asked of it.</summary>
        internal static bool IsPrefab(string path) => File.Exists(Path.Combine(Root, path) + ".json");

        internal static GameObject NewAsset(string name) => new GameObject(name, false) { placeholder = true, asset = true };
    }

    /// <summary>Instantiate: clones an object tree and its components' serialized fields; references into the
    /// cloned tree point at the clone. The copy is not refilled with placeholders.</summary>
    internal static class Cloner
    {
        private const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Transform TransformOf(Object obj) => (obj as GameObject)?.transform ?? ((Component)obj).transform;

        internal static Object Instantiate(Object original, Transform parent)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            if (original is GameObject go)
            {
                return CloneTree(go, parent);
            }
            if (original is Component component)
            {
                var map = new Dictionary<Object, Object>();
                CloneTree(component.gameObject, parent, map);
                return map[component];
            }
            var copy = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, copy, new Dictionary<Object, Object>());
            copy.name = original.name + "(Clone)";
            return copy;
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map = null)
        {
            map = map ?? new Dictionary<Object, Object>();
            var created = new List<Component>();
            var root = CloneObject(source, map, created);
            root.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    CopyFields(from, pair.Value, map);
                }
            }
            root.transform.SetParent(parent, false);
            foreach (var c in created)
            {
                Engine.ComponentAdded(c);
            }
            return root;
        }

        private static GameObject CloneObject(GameObject source, Dictionary<Object, Object> map, List<Component> created)
        {
            var clone = new GameObject(source.name)
            {
                placeholder = source.placeholder,
                activeSelfFlag = source.activeSelfFlag,
                tag = source.tag,
                layer = source.layer
            };
            map[source] = clone;
            var from = (RectTransform)source.transform;
            var to = (RectTransform)clone.transform;
            map[from] = to;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            to.sizeDelta = from.sizeDelta;
            to.pivot = from.pivot;
            to.anchorMin = from.anchorMin;
            to.anchorMax = from.anchorMax;
            foreach (var component in source.components)
            {
                if (component is Transform || component.destroyed)
                {
                    continue;
                }
                var copy = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.Attach(clone);
                clone.components.Add(copy);
                map[component] = copy;
                created.Add(copy);
            }
            foreach (var child in from.children.ToList())
            {
                var childClone = CloneObject(child.gameObject, map, created);
                childClone.transform.SetParent(to, false);
            }
            return clone;
        }

        private static IEnumerable<FieldInfo> CopiedFields(Type type)
        {
            if (!SceneData.IsStubType(type))
            {
                return SceneData.SerializedFields(type);
            }
            var fields = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                fields.AddRange(t.GetFields(InstanceFields).Where(f => !f.IsStatic && !f.IsLiteral && !f.IsNotSerialized));
            }
            return fields;
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b)
            {
                ((Behaviour)to).enabledField = b.enabledField;
            }
            foreach (var field in CopiedFields(from.GetType()))
            {
                field.SetValue(to, CloneValue(field.GetValue(from), map, 0, SceneData.IsStubType(from.GetType())));
            }
        }

        private static object CloneValue(object value, Dictionary<Object, Object> map, int depth, bool byReference)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object obj:
                    return map.TryGetValue(obj, out var mapped) ? mapped : obj;
                case string _:
                    return value;
                case Events.UnityEventBase unityEvent:
                    var clone = (Events.UnityEventBase)Activator.CreateInstance(value.GetType());
                    clone.persistentCalls = unityEvent.persistentCalls.Select(call => ((Object)CloneValue(call.target, map, depth, true), call.method, call.argument)).ToList();
                    return clone;
                case Array array:
                    var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        copy.SetValue(CloneValue(array.GetValue(i), map, depth + 1, byReference), i);
                    }
                    return copy;
            }
            var type = value.GetType();
            if (type.IsValueType || byReference || depth > 8)
            {
                return value;
            }
            if (value is IList list && type.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in list)
                {
                    copy.Add(CloneValue(item, map, depth + 1, false));
                }
                return copy;
            }
            if (type.IsSerializable && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                var copy = Activator.CreateInstance(type, true);
                foreach (var field in SceneData.SerializedFields(type))
                {
                    field.SetValue(copy, CloneValue(field.GetValue(value), map, depth + 1, false));
                }
                return copy;
            }
            return value;
        }
    }
}
