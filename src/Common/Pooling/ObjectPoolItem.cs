using System;
using UnityEngine;

namespace Common.Pooling
{
    /// <summary>A prefab that ObjectPooler hands out.</summary>
    [Serializable]
    public class ObjectPoolItem
    {
        public GameObject prefab;
    }
}
