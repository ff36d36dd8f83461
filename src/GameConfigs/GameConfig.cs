using System;

namespace GameConfigs
{
    /// <summary>
    /// Remote-config keys and their defaults.
    /// </summary>
    [Serializable]
    public class GameConfig
    {
        public string EVENT_ID;
        public string DEFAULT_EVENT_ID;
        /// <summary>Hero fragments given for a hero drawn from a chest that the player has.</summary>
        public int NUMBER_FRAG_PER_HERO;
        /// <summary>God Tower: the gems of each extra reward pick, the last entry for the first pick bought.</summary>
        public int[] tw_gemForClaim;
        /// <summary>God Tower: the power a floor's battle or sweep costs, and the clear scrolls a sweep costs.</summary>
        public int tw_Power;
        public int tw_Scroll;
        public int tw_ItemClearFloorId;
    }

    /// <summary>
    /// Limits and rates of the player's resources.
    /// </summary>
    [Serializable]
    public class GameValueConfig
    {
        public int INVENTORY_MAX_SLOT;
        /// <summary>Seconds for one point of stamina or power.</summary>
        public int REGEN_TIME;
        public int PLAYER_RES_MAXVALUE;
        public int SLOT_EXPAND;
        public int GEM_PER_SLOT;
        /// <summary>Ticks between two free chests.</summary>
        public long FREE_BOX_COOLDOWN;
        public int HERO_LEVEL_MAX;
        public int HERO_STAR_MAX;
        public int TOTAL_STAGE;
    }
}
