/*
 * Editor-made asset listing the game's stages in order, each with its maps.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MapSystem.Model
{
    [CreateAssetMenu(fileName = "Map Data", menuName = "Data/Map Data")]
    public class MapDatabase : ScriptableObject
    {
        public List<StageData> Stages;
    }
}
