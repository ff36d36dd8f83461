// Stand-in for the Unity engine: the scene and prefab data that Unity deserialises into each component.
// With no scene files, a new component's serialized fields are left as a blank scene leaves them (lists
// empty, strings "", [Serializable] classes new, each engine object reference a blank placeholder named
// after its field), overlaid with src/Resources/Inspector/<Type>.json where a job needs real values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class SceneData
    {
        private const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<Type, ScriptableObject> _sharedAssets = new Dictionary<Type, ScriptableObject>();
        private static readonly Dictionary<Type, JObject> _inspector = new Dictionary<Type, JObject>();
        private static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = JsonUtility.Settings.ContractResolver,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            Converters = { new ObjectConverter() }
        });

        /// <summary>An engine object inside JSON data: a blank placeholder (a string names it, or a ScriptableObject's Resources path).</summary>
        private sealed class ObjectConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) => typeof(Object).IsAssignableFrom(objectType);

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                return ObjectFromJson(JToken.Load(reader), objectType, objectType.Name, null);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                writer.WriteValue(((Object)value).name);
            }
        }

        internal static bool IsStubType(Type type) => type.Assembly == typeof(Object).Assembly;

        /// <summary>Unity's rule: an instance field that is public or [SerializeField], not [NonSerialized], of a serializable type.</summary>
        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized)
            {
                return false;
            }
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
            {
                return false;
            }
            return IsSerializableType(f.FieldType, 0);
        }

        private static bool IsSerializableType(Type t, int depth)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal))
            {
                return true;
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return depth == 0 && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), 1);
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return depth == 0 && IsSerializableType(t.GetGenericArguments()[0], 1);
            }
            if (t.Namespace != null && t.Namespace.StartsWith("System"))
            {
                return false;
            }
            if (t.IsValueType)
            {
                return IsStubType(t) || t.IsSerializable;
            }
            return t.IsClass && t.IsSerializable && !t.IsAbstract && !t.IsGenericTypeDefinition && !typeof(Delegate).IsAssignableFrom(t);
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(object) && !IsStubType(t); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            return chain.SelectMany(t => t.GetFields(InstanceFields)).Where(IsSerialized);
        }

        private static string ResourcesRoot => Path.Combine(AppContext.BaseDirectory, "Resources");

        private static JObject InspectorValues(Type type)
        {
            if (!_inspector.TryGetValue(type, out var values))
            {
                foreach (var name in new[] { type.FullName, type.Name })
                {
                    string path = Path.Combine(ResourcesRoot, "Inspector", name + ".json");
                    if (File.Exists(path))
                    {
                        values = JObject.Parse(File.ReadAllText(path));
                        break;
                    }
                }
                _inspector[type] = values;
            }
            return values;
        }

        /// <summary>Leaves a new component or asset as a scene would: inspector values, then blanks and placeholders.</summary>
        /// <summary>The objects being filled, innermost last, with the "@field" references to set once each is done.</summary>
        private static readonly Stack<KeyValuePair<Object, List<Action>>> Filling = new Stack<KeyValuePair<Object, List<Action>>>();

        internal static void FillNew(Object obj)
        {
            var type = obj.GetType();
            if (IsStubType(type))
            {
                return;
            }
            var values = InspectorValues(type);
            if (_prefabValues != null)
            {
                // A component of a prefab: the prefab's values over the inspector's, set before any blank is made.
                var merged = values != null ? (JObject)values.DeepClone() : new JObject();
                merged.Merge(_prefabValues, new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace });
                values = merged;
                _prefabValues = null;
            }
            var frame = new KeyValuePair<Object, List<Action>>(obj, new List<Action>());
            Filling.Push(frame);
            try
            {
                Fill(obj, obj as Component, values, 0);
            }
            finally
            {
                Filling.Pop();
                frame.Value.ForEach(resolve => resolve());
            }
        }

        /// <summary>A value "@name" for an engine object of a placeholder: the object in the field "name" of the component being filled.</summary>
        private static bool Refers(JToken token, Type type, Action<object> set)
        {
            if (token.Type != JTokenType.String || !((string)token).StartsWith("@") || !typeof(Object).IsAssignableFrom(type) || Filling.Count == 0)
            {
                return false;
            }
            var context = Filling.Peek().Key;
            var field = SerializedFields(context.GetType()).First(f => f.Name == ((string)token).Substring(1));
            Filling.Peek().Value.Add(() => set(field.GetValue(context)));
            return true;
        }

        /// <summary>The values of the prefab component being added, and the references inside the prefab being loaded.</summary>
        private static JObject _prefabValues;
        private static List<Action> _prefabLinks;

        /// <summary>A prefab held as JSON: a GameObject asset with "components" (type names, or "$type" and values)
        /// and "children". A value "." or "./path" is the prefab's root or an object under it (the component of the
        /// field's type there), set once the whole prefab is built, as a prefab's own references are.</summary>
        internal static GameObject LoadPrefab(string name, JObject values)
        {
            var outer = _prefabLinks;
            _prefabLinks = new List<Action>();
            try
            {
                var go = Resources.NewAsset(name);
                Apply(go, values);
                _prefabLinks.ForEach(link => link());
                return go;
            }
            finally
            {
                _prefabLinks = outer;
            }
        }

        private static bool IsLink(JToken token) => token.Type == JTokenType.String && ((string)token).StartsWith(".");

        /// <summary>A reference inside the prefab being loaded: set when the prefab is complete.</summary>
        private static bool Link(JToken token, Type type, string name, Component owner, Action<object> set)
        {
            if (_prefabLinks == null || owner == null)
            {
                return false;
            }
            var element = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : type;
            if (!typeof(Object).IsAssignableFrom(element) || !(IsLink(token) || token is JArray array && array.Any(IsLink)))
            {
                return false;
            }
            _prefabLinks.Add(() => set(FromJson(token, type, name, owner, 0)));
            return true;
        }

        private static Object Resolve(Component owner, string path, Type type, Component self = null)
        {
            var root = owner.transform.root;
            var target = path == "@" ? self.transform : path == "." ? root : root.Find(path.Substring(2));
            if (type == typeof(GameObject))
            {
                return target.gameObject;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return target;
            }
            return target.GetComponent(type) ?? target.gameObject.AddComponent(type);
        }

        /// <summary>The inspector's calls of an event: "./path Component.Method [argument]", the path from the root of the
        /// prefab or scene object ("@" for the object of the component whose data is being filled, as each of several
        /// alike components wires its own), set once the prefab or the component being filled is complete.</summary>
        private static Events.UnityEventBase Calls(JArray calls, Type type, Component owner)
        {
            var unityEvent = (Events.UnityEventBase)Activator.CreateInstance(type);
            var later = _prefabLinks ?? Filling.Peek().Value;
            var self = Filling.Count > 0 ? Filling.Peek().Key as Component : null;
            foreach (string call in calls)
            {
                var parts = call.Split(' ');
                var method = parts[1].Split('.');
                later.Add(() => unityEvent.persistentCalls.Add((Resolve(owner, parts[0], Engine.FindType(method[0]), self), method[1], parts.Length > 2 ? parts[2] : null)));
            }
            return unityEvent;
        }

        private static void Fill(object target, Component owner, JObject values, int depth)
        {
            foreach (var field in SerializedFields(target.GetType()))
            {
                if (values != null && values.TryGetValue(field.Name, out var token))
                {
                    if (token is JArray calls && typeof(Events.UnityEventBase).IsAssignableFrom(field.FieldType) && owner != null)
                    {
                        field.SetValue(target, Calls(calls, field.FieldType, owner));
                        continue;
                    }
                    if (Link(token, field.FieldType, field.Name, owner, value => field.SetValue(target, value)))
                    {
                        continue;
                    }
                    field.SetValue(target, FromJson(token, field.FieldType, field.Name, owner, depth));
                }
                else
                {
                    var current = field.GetValue(target);
                    var filled = Blank(current, field.FieldType, field.Name, owner, depth);
                    if (!ReferenceEquals(filled, current))
                    {
                        field.SetValue(target, filled);
                    }
                }
            }
        }

        /// <summary>What a blank scene leaves in a field that holds <paramref name="current"/> after the constructor.</summary>
        private static object Blank(object current, Type type, string name, Component owner, int depth)
        {
            if (type == typeof(string))
            {
                return current ?? "";
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                var obj = current as Object;
                return obj != null ? obj : Placeholder(type, name, owner);
            }
            if (type.IsArray)
            {
                return current ?? Array.CreateInstance(type.GetElementType(), 0);
            }
            if (typeof(IList).IsAssignableFrom(type))
            {
                return current ?? Activator.CreateInstance(type);
            }
            if (type.IsClass && depth < 6)
            {
                var value = current ?? Activator.CreateInstance(type, true);
                Fill(value, owner, null, depth + 1);
                return value;
            }
            return current;
        }

        private static object FromJson(JToken token, Type type, string name, Component owner, int depth)
        {
            if (token.Type == JTokenType.Null)
            {
                return null;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                return ObjectFromJson(token, type, name, owner);
            }
            var element = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
            if (element != null && typeof(Object).IsAssignableFrom(element) && token is JArray array)
            {
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                for (int i = 0; i < array.Count; i++)
                {
                    list.Add(ObjectFromJson(array[i], element, name + i, owner));
                }
                if (!type.IsArray)
                {
                    return list;
                }
                var result = Array.CreateInstance(element, list.Count);
                list.CopyTo(result, 0);
                return result;
            }
            var value = token.ToObject(type, Serializer);
            if (value != null && !type.IsPrimitive && type != typeof(string) && !type.IsEnum)
            {
                FillMissing(value, owner, depth);
            }
            return value;
        }

        /// <summary>After JSON: the engine object references and strings that the data left out are filled as blanks.</summary>
        private static void FillMissing(object value, Component owner, int depth)
        {
            if (depth > 6 || value == null || value is Object || value is string)
            {
                return;
            }
            var type = value.GetType();
            if (value is IList list)
            {
                foreach (var item in list)
                {
                    FillMissing(item, owner, depth + 1);
                }
                return;
            }
            if (type.IsValueType || !type.IsSerializable)
            {
                return;
            }
            foreach (var field in SerializedFields(type))
            {
                var current = field.GetValue(value);
                if (current == null)
                {
                    field.SetValue(value, Blank(null, field.FieldType, field.Name, owner, depth + 1));
                }
                else
                {
                    FillMissing(current, owner, depth + 1);
                }
            }
        }

        private static Object ObjectFromJson(JToken token, Type type, string name, Component owner)
        {
            if (token.Type == JTokenType.Null)
            {
                return null;
            }
            if (token.Type == JTokenType.String && typeof(ScriptableObject).IsAssignableFrom(type))
            {
                return Resources.Load((string)token, type);
            }
            if (IsLink(token) && owner != null)
            {
                return Resolve(owner, (string)token, type);
            }
            if (token.Type == JTokenType.String && type == typeof(GameObject) && Resources.IsPrefab((string)token))
            {
                return Resources.Load<GameObject>((string)token);
            }
            if (token.Type == JTokenType.String && type == typeof(TextAsset) && Resources.Load<TextAsset>((string)token) is TextAsset text)
            {
                // A text asset of Resources named by its path.
                return text;
            }
            if (token.Type == JTokenType.String)
            {
                name = (string)token;
            }
            var values = token as JObject;
            Object obj;
            if (values != null && values.TryGetValue("active", out var active) && !(bool)active && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
            {
                // An object the scene leaves inactive: its components wake when it is first shown.
                var child = NewChild(name, owner);
                child.SetActive(false);
                obj = typeof(Transform).IsAssignableFrom(type) ? child.transform : child.AddComponent(type);
            }
            else
            {
                obj = Placeholder(type, name, owner, fresh: true);
            }
            if (obj != null && values != null)
            {
                Apply(obj, values);
            }
            return obj;
        }

        /// <summary>Sets fields and properties of an engine object from JSON; "active" sets a GameObject's active state.</summary>
        public static void Apply(Object obj, JObject values)
        {
            var go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (obj is ScriptableObject || (obj is Component && !IsStubType(obj.GetType())))
            {
                Fill(obj, obj as Component, values, 0);
            }
            foreach (var property in values.Properties())
            {
                if (property.Name == "active" && go != null)
                {
                    go.SetActive((bool)property.Value);
                    continue;
                }
                if (property.Name == "name")
                {
                    obj.name = (string)property.Value;
                    continue;
                }
                if (property.Name == "transform" && go != null && !(obj is Transform))
                {
                    // Where the scene puts the object.
                    Apply(go.transform, (JObject)property.Value);
                    continue;
                }
                if (property.Name == "components" && go != null)
                {
                    // Components the scene holds on this object: type names, or objects with "$type" and their values.
                    foreach (var entry in (JArray)property.Value)
                    {
                        var typeName = entry.Type == JTokenType.String ? (string)entry : (string)entry["$type"];
                        // The scene's values are in place before the component wakes: it is added while its object is off.
                        bool wasActive = go.activeSelf;
                        go.SetActive(false);
                        var componentType = Engine.FindType(typeName);
                        var component = go.components.FirstOrDefault(c => componentType.IsInstanceOfType(c) && !c.destroyed);
                        bool inPrefab = component == null && _prefabLinks != null && !IsStubType(componentType);
                        if (component == null)
                        {
                            _prefabValues = inPrefab ? entry as JObject : null;
                            component = go.AddComponent(componentType);
                            _prefabValues = null;
                        }
                        if (entry is JObject componentValues && !inPrefab)
                        {
                            Apply(component, componentValues);
                        }
                        go.SetActive(wasActive);
                    }
                    continue;
                }
                if (property.Name == "children" && go != null)
                {
                    foreach (var child in ((JObject)property.Value).Properties())
                    {
                        var childObject = go.transform.Find(child.Name)?.gameObject ?? NewChild(child.Name, go.transform);
                        Apply(childObject, (JObject)child.Value);
                    }
                    continue;
                }
                if (!IsStubType(obj.GetType()) || obj is GameObject)
                {
                    continue;
                }
                var member = (MemberInfo)obj.GetType().GetProperty(property.Name, BindingFlags.Instance | BindingFlags.Public)
                    ?? obj.GetType().GetField(property.Name, BindingFlags.Instance | BindingFlags.Public);
                if (member is PropertyInfo events && property.Value is JArray calls && typeof(Events.UnityEventBase).IsAssignableFrom(events.PropertyType))
                {
                    // A built-in component's event, such as a button's onClick, with the calls the scene wires.
                    events.SetValue(obj, Calls(calls, events.PropertyType, (Component)obj));
                }
                else if (member is PropertyInfo p && p.CanWrite)
                {
                    if (!Refers(property.Value, p.PropertyType, value => p.SetValue(obj, value)))
                    {
                        p.SetValue(obj, FromJson(property.Value, p.PropertyType, property.Name, obj as Component, 0));
                    }
                }
                else if (member is FieldInfo f)
                {
                    if (!Refers(property.Value, f.FieldType, value => f.SetValue(obj, value)))
                    {
                        f.SetValue(obj, FromJson(property.Value, f.FieldType, property.Name, obj as Component, 0));
                    }
                }
            }
        }

        /// <summary>A blank stand-in for what the scene held in a field of this type.</summary>
        private static Object Placeholder(Type type, string name, Component owner, bool fresh = false)
        {
            if (type == typeof(GameObject))
            {
                return NewChild(name, owner);
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return NewChild(name, owner).transform;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (!fresh && typeof(MonoBehaviour).IsAssignableFrom(type) && !IsStubType(type))
                {
                    var live = Engine.FindObjects(type, true).FirstOrDefault();
                    if (live != null)
                    {
                        return live;
                    }
                }
                if (type.IsAbstract)
                {
                    return null;
                }
                return NewChild(name, owner).AddComponent(type);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                return type.IsAbstract ? null : SharedAsset(type);
            }
            if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null)
            {
                return null;
            }
            var blank = (Object)Activator.CreateInstance(type);
            blank.name = name;
            return blank;
        }

        private static GameObject NewChild(string name, Component owner)
        {
            if (owner == null)
            {
                return Resources.NewAsset(name);
            }
            var child = new GameObject(name) { placeholder = true };
            child.transform.SetParent(owner.transform, false);
            return child;
        }

        /// <summary>The one instance of a ScriptableObject type that every reference shares, as an asset is shared.</summary>
        public static ScriptableObject SharedAsset(Type type)
        {
            if (!_sharedAssets.TryGetValue(type, out var asset) || asset == null)
            {
                asset = ScriptableObject.CreateInstance(type);
                _sharedAssets[type] = asset;
            }
            return asset;
        }

        /// <summary>Reads a JSON asset into a new ScriptableObject of the given type.</summary>
        internal static ScriptableObject LoadAsset(Type type, JObject values, string name)
        {
            var asset = (ScriptableObject)Activator.CreateInstance(type, true);
            asset.name = name;
            Fill(asset, null, values, 0);
            return asset;
        }
    }
}
