/*
 * General helpers: a deep copy through binary serialization and a typed asset load from Resources.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

namespace Common.Utilities
{
    public static class Utilities
    {
        /// <summary>
        /// A copy of a [Serializable] object graph, made through the binary formatter.
        /// </summary>
        public static object DeepClone(object obj)
        {
            using (var stream = new MemoryStream())
            {
                var formatter = new BinaryFormatter();
                formatter.Serialize(stream, obj);
                // Rewinds the stream so Deserialize reads from the start of what was just written.
                stream.Position = 0;
                return formatter.Deserialize(stream);
            }
        }

        public static T LoadScriptableObject<T>(string path) where T : ScriptableObject
        {
            // Returns null when no asset of type T is found at the path under a Resources folder.
            return Resources.Load<T>(path);
        }
    }
}
