using System.Collections.Generic;
using UnityEngine;

namespace Common.Pooling
{
    /// <summary>Reuses the objects of a prefab: an inactive one is handed out again, else a new one is made.</summary>
    public class ObjectPooler : MonoBehaviour
    {
        public static ObjectPooler Instance { get; private set; }

        private readonly Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>An inactive object of the item's prefab; the caller places and shows it.</summary>
        public GameObject GetPooledObject(ObjectPoolItem item)
        {
            if (!pools.TryGetValue(item.prefab, out var pool))
            {
                pool = new List<GameObject>();
                pools[item.prefab] = pool;
            }
            pool.RemoveAll(pooled => pooled == null);
            var free = pool.Find(pooled => !pooled.activeSelf);
            if (free == null)
            {
                free = Instantiate(item.prefab, transform);
                free.SetActive(false);
                pool.Add(free);
            }
            return free;
        }
    }
}
