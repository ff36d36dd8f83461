using System.Collections.Generic;
using CreepSystem.Models;
using UnityEngine;

namespace CongThanhChien.TowerSystem.Models
{
    /// <summary>
    /// The siege mode's data: its settings, maps, towers, skills, upgrade costs, shop and creeps.
    /// </summary>
    [CreateAssetMenu(fileName = "CT Database", menuName = "Data/CT Database")]
    public class CTDatabase : ScriptableObject
    {
        public int TowerChangeVisualLevel;
        public PlayerResourceWithValue ResourceToPlay;
        public int MaxHeroOnBattle;
        public float CooldownCallHeroTime;
        public int HeroRevivalTime;
        public int TimeStepToRaiseDeadCooldown;
        public int DeadCooldownIncreasement;
        public int BonusDamageAfterDestroyTower;
        public int BonusArmorAfterDestroyTower;
        public float DelayBetweenWave;
        public float DelayEachUnit;
        public int BonusCreepWave;
        public PlayerResourceWithValue RefreshShopValue;
        public int MaximumShopRefreshTime;
        /// <summary>Minutes between the shop's own resets.</summary>
        public int ShopResetMinutes;
        public int ShopItemCount;
        public int SkillLevelMax;
        public int TowerLevelMax;
        public int HeroPlayCount;

        public List<TowerId> StartTowers = new List<TowerId>();
        public List<CTMapData> Maps = new List<CTMapData>();
        public List<CTTowerModel> Towers = new List<CTTowerModel>();
        public List<CTTowerVisual> TowerVisuals = new List<CTTowerVisual>();
        public List<CTSkillData> Skills = new List<CTSkillData>();
        /// <summary>The cost of each tower level, from level 0.</summary>
        public List<CTUpgradeData> TowerUpgradeData = new List<CTUpgradeData>();
        /// <summary>The cost of each skill level, from level 0.</summary>
        public List<CTUpgradeData> SkillUpgradeData = new List<CTUpgradeData>();
        public CTCapitalUpgradeData CapitalUpgradeData;
        public List<CTShopItemData> ShopItems = new List<CTShopItemData>();
        public List<CreepId> Creeps = new List<CreepId>();
    }
}
