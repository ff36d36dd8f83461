// Stand-in for TrashMan (prime31's object pool): a recycle bin, the pool of one prefab's despawned instances.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TrashManRecycleBin
{
    public GameObject prefab;

    /// <summary>The despawned (inactive) instances, ready to be spawned again.</summary>
    [NonSerialized] internal readonly List<GameObject> pooled = new List<GameObject>();

    /// <summary>A pooled instance still alive, taken out of the bin; null when none is left.</summary>
    internal GameObject Take()
    {
        while (pooled.Count > 0)
        {
            var go = pooled[pooled.Count - 1];
            pooled.RemoveAt(pooled.Count - 1);
            if (go)
            {
                return go;
            }
        }
        return null;
    }

    internal int LiveCount()
    {
        pooled.RemoveAll(go => !go);
        return pooled.Count;
    }
}
