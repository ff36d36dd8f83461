// Stand-in for Firebase Realtime Database: the database is a JSON tree in the save folder
// (firebase-database.json). A write or read is done when it is asked for; its task is already complete.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Firebase.Database
{
    public class FirebaseDatabase
    {
        public static FirebaseDatabase DefaultInstance { get; } = new FirebaseDatabase();

        public DatabaseReference RootReference => new DatabaseReference(new string[0]);

        internal static string FilePath => Path.Combine(Application.persistentDataPath, "firebase-database.json");

        /// <summary>The whole tree, read from the save folder (an empty tree when there is none).</summary>
        internal static JObject ReadTree() => File.Exists(FilePath) ? JObject.Parse(File.ReadAllText(FilePath)) : new JObject();
    }

    public class DatabaseReference
    {
        private readonly string[] _path;

        internal DatabaseReference(string[] path)
        {
            _path = path;
        }

        /// <summary>The node under this one at the path; as in Firebase, empty segments of a path are dropped.</summary>
        public DatabaseReference Child(string pathString)
        {
            return new DatabaseReference(_path.Concat(pathString.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)).ToArray());
        }

        /// <summary>Replaces the node with the JSON value given.</summary>
        public Task SetRawJsonValueAsync(string jsonValue)
        {
            try
            {
                var tree = FirebaseDatabase.ReadTree();
                var value = JToken.Parse(jsonValue);
                if (_path.Length == 0)
                {
                    tree = (JObject)value;
                }
                else
                {
                    var node = tree;
                    foreach (var key in _path.Take(_path.Length - 1))
                    {
                        if (!(node[key] is JObject next))
                        {
                            next = new JObject();
                            node[key] = next;
                        }
                        node = next;
                    }
                    node[_path[_path.Length - 1]] = value;
                }
                File.WriteAllText(FirebaseDatabase.FilePath, tree.ToString(Formatting.Indented));
                return Task.CompletedTask;
            }
            catch (Exception e)
            {
                return Task.FromException(e);
            }
        }

        public Task<DataSnapshot> GetValueAsync()
        {
            JToken node = FirebaseDatabase.ReadTree();
            foreach (var key in _path)
            {
                node = node is JObject parent ? parent[key] : null;
            }
            return Task.FromResult(new DataSnapshot(node));
        }
    }

    public class DataSnapshot
    {
        private readonly JToken _value;

        internal DataSnapshot(JToken value)
        {
            _value = value;
        }

        /// <summary>The node as JSON, or null where there is no node.</summary>
        public string GetRawJsonValue() => _value?.ToString(Formatting.None);
    }
}
