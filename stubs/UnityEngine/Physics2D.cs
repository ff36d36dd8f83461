// Stand-in for the Unity engine: 2D physics as far as the game uses it. A collider is a box at its transform;
// each frame a Rigidbody2D's velocity moves its transform, then the objects whose enabled colliders start or
// stop overlapping get OnTriggerEnter2D / OnTriggerExit2D. Layers collide unless the project's settings
// (Resources/ProjectSettings/Physics2D.json, "ignore": pairs of layers) say they don't. No more physics than that.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        static Collider2D()
        {
            Physics2D.Start();
        }

        public bool isTrigger { get; set; } = true;
        public Vector2 offset { get; set; }

        internal virtual Vector2 Extent => Vector2.zero;

        /// <summary>The box in world space: the transform's position and scale applied to the offset and extent.</summary>
        internal Rect WorldBox
        {
            get
            {
                var scale = transform.lossyScale;
                var size = new Vector2(Mathf.Abs(Extent.x * scale.x), Mathf.Abs(Extent.y * scale.y));
                Vector2 center = transform.TransformPoint(offset);
                return new Rect(center.x - size.x / 2, center.y - size.y / 2, size.x, size.y);
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override Vector2 Extent => size;
    }

    public sealed class Rigidbody2D : Component
    {
        static Rigidbody2D()
        {
            Physics2D.Start();
        }

        public Vector2 velocity { get; set; }
        public float gravityScale { get; set; }
        public bool isKinematic { get; set; }
    }

    public static class Physics2D
    {
        private static readonly HashSet<(int, int)> _ignored = new HashSet<(int, int)>();
        private static readonly HashSet<(Collider2D, Collider2D)> _touching = new HashSet<(Collider2D, Collider2D)>();
        private static bool _started;

        internal static void Start()
        {
            if (_started)
            {
                return;
            }
            _started = true;
            string path = Path.Combine(AppContext.BaseDirectory, "Resources", "ProjectSettings", "Physics2D.json");
            if (File.Exists(path))
            {
                foreach (JArray pair in (JArray)JObject.Parse(File.ReadAllText(path))["ignore"])
                {
                    IgnoreLayerCollision((int)pair[0], (int)pair[1]);
                }
            }
            Engine.PhysicsUpdate += Step;
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore)
            {
                _ignored.Add((layer1, layer2));
                _ignored.Add((layer2, layer1));
            }
            else
            {
                _ignored.Remove((layer1, layer2));
                _ignored.Remove((layer2, layer1));
            }
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => _ignored.Contains((layer1, layer2));

        private static bool Live(Collider2D c) => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy;

        private static void Step()
        {
            foreach (Rigidbody2D body in Engine.FindObjects(typeof(Rigidbody2D), false).ToList())
            {
                body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
            }
            var colliders = Engine.FindObjects(typeof(Collider2D), false).Cast<Collider2D>().Where(Live).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var a = colliders[i];
                    var b = colliders[j];
                    if (a.gameObject != b.gameObject && !GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer) && a.WorldBox.Overlaps(b.WorldBox))
                    {
                        now.Add(_touching.Contains((b, a)) ? (b, a) : (a, b));
                    }
                }
            }
            foreach (var pair in _touching.Where(p => !now.Contains(p)).ToList())
            {
                _touching.Remove(pair);
                Send(pair, "OnTriggerExit2D");
            }
            foreach (var pair in now.Where(p => !_touching.Contains(p)).ToList())
            {
                _touching.Add(pair);
                Send(pair, "OnTriggerEnter2D");
            }
        }

        /// <summary>The message goes to the collider's object and, as in Unity, to the object of the Rigidbody2D that the
        /// collider belongs to (its own, else its nearest parent's).</summary>
        private static void Send((Collider2D, Collider2D) pair, string message)
        {
            var (a, b) = pair;
            foreach (var (from, other) in new[] { (a, b), (b, a) })
            {
                var body = from.GetComponentInParent<Rigidbody2D>();
                var receivers = from.gameObject.components.ToList();
                if (body != null && body.gameObject != from.gameObject)
                {
                    receivers.AddRange(body.gameObject.components);
                }
                foreach (var c in receivers)
                {
                    Engine.CallMessage(c, message, other);
                }
            }
        }
    }
}

namespace UnityEngine.AI
{
    /// <summary>Unity's navigation: imported by the game, none of its members called.</summary>
    internal static class NavigationNamespace
    {
    }
}
