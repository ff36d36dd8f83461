using System;
using System.Collections.Generic;

namespace Hero.Data
{
    /// <summary>
    /// A hero as a battle takes it: which one, its stars, level, skill levels, items and the factor its stats
    /// are scaled by.
    /// </summary>
    [Serializable]
    public class HeroUnitData
    {
        public HeroId HeroID;
        public int Star;
        public int Level;
        public List<int> SkillLevels = new List<int>();
        public List<int> ItemIds = new List<int>();
        public float Factor = 1;
    }
}
