using System;
using System.Collections.Generic;
using Hero.Config;
using Scene_Main_Menu.Special_Shop.Data;
using UnityEngine;

namespace Hero.Models
{
    /// <summary>
    /// Every hero of the game as it starts, the exp of the levels, the star power-up costs and the gold of a
    /// skill level.
    /// </summary>
    [CreateAssetMenu(fileName = "Hero Data", menuName = "Data/Hero Data")]
    public class HeroDatabase : ScriptableObject
    {
        public List<BaseHero> Heroes;
        public LevelFormula LevelFormula;
        public List<HeroUpgradeData> UpgradeData;
        /// <summary>Gold for a skill's first level up; each level costs SkillGoldPerLevel more.</summary>
        public int SkillGoldBase;
        public int SkillGoldPerLevel;
    }

    /// <summary>
    /// What a hero of a star pays to gain the next star.
    /// </summary>
    [Serializable]
    public class HeroUpgradeData
    {
        public int Star;
        public ItemIdWithvalue HeroFragmentValue;
        public List<PlayerResourceWithValue> UpgradeCostList;
    }
}
