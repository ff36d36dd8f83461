// Stand-in for TrashMan (prime31's object pool) with the methods this game added to it (AddMissingItemToList,
// CreatePoolRuntime). Each prefab has a recycle bin: spawn reuses a despawned instance of the prefab when its bin
// holds one, else instantiates the prefab; despawn deactivates an instance and puts it back in its bin, under
// the pool's own root object. Delays run on the engine's frames and simulated time.
using System.Collections.Generic;
using UnityEngine;

public static class TrashMan
{
    /// <summary>Bins by their prefab's instance id, and the bin of each instance that spawn handed out.</summary>
    private static readonly Dictionary<int, TrashManRecycleBin> _binsByPrefab = new Dictionary<int, TrashManRecycleBin>();
    private static readonly Dictionary<int, TrashManRecycleBin> _binsByInstance = new Dictionary<int, TrashManRecycleBin>();
    private static GameObject _root;

    /// <summary>The scene object that holds the despawned instances (made again after a scene change destroys it).</summary>
    private static Transform Root
    {
        get
        {
            if (!_root)
            {
                _root = new GameObject("TrashMan");
            }
            return _root.transform;
        }
    }

    private static TrashManRecycleBin BinOf(GameObject prefab)
    {
        if (!_binsByPrefab.TryGetValue(prefab.GetInstanceID(), out var bin))
        {
            bin = new TrashManRecycleBin { prefab = prefab };
            _binsByPrefab[prefab.GetInstanceID()] = bin;
        }
        return bin;
    }

    private static GameObject NewInstance(TrashManRecycleBin bin, Transform parent)
    {
        var go = Object.Instantiate(bin.prefab, parent);
        go.name = bin.prefab.name;
        _binsByInstance[go.GetInstanceID()] = bin;
        return go;
    }

    /// <summary>Takes the bin of recycleBin.prefab into the pool's care; a prefab already pooled keeps its bin.</summary>
    public static void manageRecycleBin(TrashManRecycleBin recycleBin)
    {
        if (_binsByPrefab.ContainsKey(recycleBin.prefab.GetInstanceID()))
        {
            Debug.LogError("Cannot manage the recycle bin because there is already a GameObject with the name (" + recycleBin.prefab.name + ") being managed");
            return;
        }
        _binsByPrefab[recycleBin.prefab.GetInstanceID()] = recycleBin;
    }

    /// <summary>Makes the prefab's bin if it has none and fills it up to count despawned instances.</summary>
    public static void CreatePoolRuntime(GameObject prefab, int count)
    {
        var bin = BinOf(prefab);
        while (bin.LiveCount() < count)
        {
            var go = NewInstance(bin, Root);
            go.SetActive(false);
            bin.pooled.Add(go);
        }
    }

    /// <summary>An active instance of the prefab at the root of the scene, at the position and rotation given
    /// (a default rotation is the identity): a despawned one when the prefab's bin holds one, else a new one.</summary>
    public static GameObject spawn(GameObject prefab, Vector3 position = default, Quaternion rotation = default)
    {
        var bin = BinOf(prefab);
        var go = bin.Take() ?? NewInstance(bin, null);
        var transform = go.transform;
        transform.SetParent(null, false);
        transform.position = position;
        transform.rotation = rotation.x == 0 && rotation.y == 0 && rotation.z == 0 && rotation.w == 0 ? Quaternion.identity : rotation;
        go.SetActive(true);
        return go;
    }

    /// <summary>Deactivates an instance that spawn handed out and puts it back in its bin; destroys any other object.</summary>
    public static void despawn(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        if (!_binsByInstance.TryGetValue(go.GetInstanceID(), out var bin))
        {
            Object.Destroy(go);
            return;
        }
        if (bin.pooled.Contains(go))
        {
            return;
        }
        go.SetActive(false);
        go.transform.SetParent(Root, false);
        bin.pooled.Add(go);
    }

    /// <summary>Despawns the object once the given seconds of simulated time have passed.</summary>
    public static void despawnAfterDelay(GameObject go, float delayInSeconds)
    {
        if (go == null)
        {
            return;
        }
        float due = Time.time + delayInSeconds;
        System.Action tick = null;
        tick = () =>
        {
            if (Time.time < due - 1e-5f)
            {
                return;
            }
            Engine.FrameUpdate -= tick;
            Engine.Guard(() => despawn(go));
        };
        Engine.FrameUpdate += tick;
    }

    /// <summary>Spawns the (neededCount - currentCount) instances missing, under parent, at the scale given (else their
    /// own), active; added holds their T components (empty when none is missing).</summary>
    public static void AddMissingItemToList<T>(int currentCount, int neededCount, GameObject prefab, RectTransform parent, out List<T> added, Vector3? scale = null)
    {
        added = new List<T>();
        for (int i = currentCount; i < neededCount; i++)
        {
            var go = spawn(prefab);
            go.transform.SetParent(parent, false);
            if (scale.HasValue)
            {
                go.transform.localScale = scale.Value;
            }
            go.SetActive(true);
            added.Add(go.GetComponent<T>());
        }
    }
}
