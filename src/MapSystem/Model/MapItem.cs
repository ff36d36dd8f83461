using System;
using System.Collections.Generic;
using Hero.Data;

namespace MapSystem.Model
{
    /// <summary>
    /// One map of a stage: its id over all stages, and the enemy hero of a boss map.
    /// </summary>
    [Serializable]
    public class MapItem
    {
        public int MapId;
        public bool IsBossStage;
        public HeroId HeroEnemy;
    }

    /// <summary>
    /// One stage of the map screen: its maps in order.
    /// </summary>
    [Serializable]
    public class StageData
    {
        public List<MapItem> Maps;
    }
}
