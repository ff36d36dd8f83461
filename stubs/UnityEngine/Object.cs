// Stand-in for the Unity engine (UnityEngine.Object): identity, destruction and the object queries.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private static int _nextId = 1;
        private readonly int _instanceId = _nextId++;
        internal bool destroyed;
        /// <summary>Called once when the object is destroyed (UniRx's AddTo hangs its disposables here).</summary>
        internal Action onDestroyed;
        private string _name = "";

        /// <summary>A component's name is its GameObject's.</summary>
        public string name
        {
            get => this is Component c && !(c.gameObject is null) ? c.gameObject.name : _name;
            set
            {
                if (this is Component c && !(c.gameObject is null))
                {
                    c.gameObject.name = value;
                }
                else
                {
                    _name = value ?? "";
                }
            }
        }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() => _instanceId;

        public override string ToString() => name + " (" + GetType().Name + ")";

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = x is null || x.destroyed;
            bool yNull = y is null || y.destroyed;
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;

        public override bool Equals(object other) => other is Object o ? this == o : other == null && this == null;

        public override int GetHashCode() => _instanceId;

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Instantiate(original, parent);

        /// <summary>
        /// worldPositionStays is ignored, so this does the same as the two-argument overload. In
        /// Unity, true keeps the clone's world position under the new parent, and false matches the
        /// two-argument overload.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Cloner.Instantiate(original, parent);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var clone = (T)Cloner.Instantiate(original, null);
            Cloner.TransformOf(clone).position = position;
            Cloner.TransformOf(clone).rotation = rotation;
            return clone;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            var clone = (T)Cloner.Instantiate(original, parent);
            Cloner.TransformOf(clone).position = position;
            Cloner.TransformOf(clone).rotation = rotation;
            return clone;
        }

        public static Object Instantiate(Object original) => Cloner.Instantiate(original, null);

        public static Object Instantiate(Object original, Transform parent) => Cloner.Instantiate(original, parent);

        public static void Destroy(Object obj) => Engine.Destroy(obj, 0f);

        public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);

        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

        /// <summary>
        /// allowDestroyingAssets is ignored here, whereas Unity refuses to destroy an asset unless
        /// it is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => Engine.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target) => Engine.DontDestroyOnLoad(target);

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static T FindObjectOfType<T>(bool includeInactive) where T : Object => (T)Engine.FindObjects(typeof(T), includeInactive).FirstOrDefault();

        public static Object FindObjectOfType(Type type) => Engine.FindObjects(type, false).FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindObjects(typeof(T), false).Cast<T>().ToArray();

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object => Engine.FindObjects(typeof(T), includeInactive).Cast<T>().ToArray();

        public static Object[] FindObjectsOfType(Type type) => Engine.FindObjects(type, false).ToArray();
    }

    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSave = 52,
        HideAndDontSave = 61
    }

    /// <summary>A data asset: shared by every reference to its type, read from Resources.</summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var asset = (ScriptableObject)Activator.CreateInstance(type, true);
            asset.name = type.Name;
            SceneData.FillNew(asset);
            return asset;
        }
    }

    /// <summary>Art and sound assets: blank placeholders, nothing is drawn or played.</summary>
    public class Sprite : Object
    {
        public Texture2D texture { get; set; }
        public Rect rect { get; set; }
    }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public class Texture2D : Texture
    {
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
        public Shader shader { get; set; }
        public Material()
        {
        }
        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            shader = source.shader;
        }
        /// <summary>
        /// The empty body drops the value, whereas Unity stores it on the named shader property.
        /// </summary>
        public void SetFloat(string property, float value)
        {
        }
        /// <summary>
        /// Any property name overwrites color here, whereas Unity writes the named shader property,
        /// and color only changes for the main colour property.
        /// </summary>
        public void SetColor(string property, Color value)
        {
            color = value;
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Never null here, since any name gives a new Shader with that name. Unity returns null
        /// when no shader of that name is found.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Font : Object
    {
        public Material material { get; set; } = new Material();
    }

    public class TextAsset : Object
    {
        public TextAsset()
        {
        }

        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; internal set; } = "";

        public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text);
    }
}
