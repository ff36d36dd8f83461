using System;
using System.Collections.Generic;
using Hero.Models;
using Scene_Main_Menu.Special_Shop.Data;
using UnityEngine;

namespace CongThanhChien.TowerSystem.Models
{
    /// <summary>
    /// The siege towers; ids of 100 and above are capitals.
    /// </summary>
    public enum TowerId
    {
        None = 0,
        StoneTower = 1,
        FireTower = 2,
        StoneCapital = 100
    }

    public enum TowerSkillId
    {
        None = 0,
        Crush,
        Quake,
        Burn,
        Blaze
    }

    /// <summary>
    /// A tower or capital: its data, and the level, evolve stage, stars and skill levels it stands at.
    /// </summary>
    [Serializable]
    public class CTTowerModel
    {
        public TowerId Id;
        public string TowerName;
        public string TowerDes;
        public int Level;
        public int UpgradeLevel;
        public int Star;
        public List<TowerSkillId> SkillIds = new List<TowerSkillId>();
        public List<int> SkillsLevel = new List<int>();
        public int BaseDamage;
        public int BaseArmor;
        public int BaseHealth;
        public float AttackSpeed;
        /// <summary>What each level adds to the base damage, armor and health.</summary>
        public int DamagePerLevel;
        public int ArmorPerLevel;
        public int HealthPerLevel;

        /// <summary>
        /// The stats at the tower's level, multiplied by the factor.
        /// </summary>
        public CTTowerAttribute GetHeroBaseAttribute(int factor)
        {
            return new CTTowerAttribute
            {
                Damage = (BaseDamage + DamagePerLevel * Level) * factor,
                Armor = (BaseArmor + ArmorPerLevel * Level) * factor,
                Health = (BaseHealth + HealthPerLevel * Level) * factor,
                AttackSpeed = AttackSpeed
            };
        }

        public CTTowerModel GetCopy()
        {
            var copy = (CTTowerModel)MemberwiseClone();
            copy.SkillIds = new List<TowerSkillId>(SkillIds);
            copy.SkillsLevel = new List<int>(SkillsLevel);
            return copy;
        }
    }

    /// <summary>
    /// A tower's stats, and the rows the stat panels show, keyed by their label.
    /// </summary>
    public class CTTowerAttribute
    {
        public int Damage;
        public int Armor;
        public int Health;
        public float AttackSpeed;

        public Dictionary<string, VisualSkillDataConfig> GetAttributeDisplay()
        {
            var display = new Dictionary<string, VisualSkillDataConfig>();
            AddDisplay(display, "PhysicalDamage Word", Damage.ToString());
            AddDisplay(display, "Armor Word", Armor.ToString());
            AddDisplay(display, "Health Word", Health.ToString());
            AddDisplay(display, "AttackSpeed Word", AttackSpeed.ToString("0.##"));
            return display;
        }

        private static void AddDisplay(Dictionary<string, VisualSkillDataConfig> display, string key, string value)
        {
            display[GameSettingManager.GetString(key)] = new VisualSkillDataConfig { key = key, value = value };
        }
    }

    /// <summary>
    /// A tower as a team holds it: which one, its level and evolve stage, and its skill levels.
    /// </summary>
    [Serializable]
    public class CTTowerData
    {
        public TowerId Id;
        public int Level;
        public int UpgradeLevel;
        public List<int> SkillsLevel = new List<int>();
    }

    /// <summary>
    /// A siege side: its heroes, capital and tower.
    /// </summary>
    [Serializable]
    public class CTTeamData
    {
        public List<MinimalHeroData> HeroList = new List<MinimalHeroData>();
        public CTTowerData CapitalData;
        public CTTowerData TowerData;
    }

    /// <summary>
    /// A siege map: the defenders and what a win gives.
    /// </summary>
    [Serializable]
    public class CTMapData : CTTeamData
    {
        public List<Gameplay.RewardAndGiftStruct> Rewards = new List<Gameplay.RewardAndGiftStruct>();
    }

    [Serializable]
    public class CTShopItemData
    {
        public ItemIdWithvalue Item;
        public PlayerResourceWithValue Price;
    }

    [Serializable]
    public class CTTowerVisual
    {
        public TowerId Id;
        public Sprite Icon;
        /// <summary>One sprite each TowerChangeVisualLevel levels of a tower, or each evolve stage of a capital.</summary>
        public List<Sprite> TowerVisual = new List<Sprite>();
        public List<Sprite> EnemyTowerVisuals = new List<Sprite>();
    }

    /// <summary>
    /// A tower skill, and its attribute rows at each level.
    /// </summary>
    [Serializable]
    public class CTSkillData
    {
        public TowerSkillId Id;
        public Sprite Icon;
        public string SkillName;
        public string SkillDescription;
        public List<CTSkillLevelData> Levels = new List<CTSkillLevelData>();
    }

    [Serializable]
    public class CTSkillLevelData
    {
        public List<VisualSkillDataConfig> Attributes = new List<VisualSkillDataConfig>();
    }

    /// <summary>
    /// What one more level costs.
    /// </summary>
    [Serializable]
    public class CTUpgradeData
    {
        public List<PlayerResourceWithValue> UpgradeCostList = new List<PlayerResourceWithValue>();
    }

    /// <summary>
    /// A capital evolves each CapitalUpgradeLevelStep levels, for the cost of its stage.
    /// </summary>
    [Serializable]
    public class CTCapitalUpgradeData
    {
        public int CapitalUpgradeLevelStep;
        public List<PlayerResourceWithValue> CapitalUpgradeResourceList = new List<PlayerResourceWithValue>();
    }
}
