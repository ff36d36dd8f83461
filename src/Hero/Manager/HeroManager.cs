using System;
using System.Collections.Generic;
using System.Linq;
using Common.Utilities;
using CreepSystem.Models;
using Database;
using GameConfigs;
using GameEvent;
using GameEvent.Events;
using GameEvent.Events.Hero;
using Hero.Data;
using Hero.Models;
using Managers.Inventory;
using PlayerData;
using Scene_Main_Menu.Special_Shop.Data;
using UnityEngine;

namespace Hero.Manager
{
    /// <summary>
    /// The player's heroes, kept in the save folder. GameManager touches it at boot so the singleton exists
    /// before any screen.
    /// </summary>
    public class HeroManager : Singleton<HeroManager>
    {
        private const string DataFile = "/heroes.dat";
        private PlayerHeroData _data;

        public PlayerHeroData Data => _data ?? (_data = FileHelper.LoadPlayerResourceFromFile<PlayerHeroData>(DataFile) ?? new PlayerHeroData());

        public void Warmup()
        {
        }

        public bool IsContainHero(HeroId heroId)
        {
            return Data.Heroes.Exists(hero => hero.HeroId == heroId);
        }

        public BaseHero GetHero(HeroId heroId)
        {
            return Data.Heroes.Find(hero => hero.HeroId == heroId);
        }

        public void AddHero(MinimalHeroData heroData)
        {
            if (!IsContainHero(heroData.id))
            {
                AddHero(Singleton<DatabaseManager>.Instance.HeroDatabaseManager.GetBaseHeroForPreview(heroData));
            }
        }

        public void AddHero(BaseHero hero)
        {
            Data.Heroes.Add(hero);
            SaveData();
        }

        /// <summary>
        /// Raises an owned hero's skill by one level for its gold; at the max level (stars x 30) or without the gold
        /// nothing changes, and a shortage is reported.
        /// </summary>
        public void UpgradeSkill(HeroId heroId, int skillId)
        {
            var hero = GetHero(heroId);
            int level = hero.SkillLevels[skillId];
            if (level < hero.HeroStar * 30 - 1)
            {
                SetSkillLevel(hero, skillId, level + 1, Singleton<DatabaseManager>.Instance.HeroDatabaseManager.GetGoldForSkillUpgrade(level));
            }
        }

        /// <summary>
        /// Raises an owned hero's skill as far as the gold reaches, up to the max level.
        /// </summary>
        public void UpgradeSkillToMax(HeroId heroId, int skillId)
        {
            var hero = GetHero(heroId);
            var heroDatabase = Singleton<DatabaseManager>.Instance.HeroDatabaseManager;
            int level = hero.SkillLevels[skillId];
            if (level >= hero.HeroStar * 30 - 1)
            {
                return;
            }
            int maxLevel = Mathf.Max(level + 1, heroDatabase.PredicLelvelSkillUpgradeable(level, hero.HeroStar * 30 - 1));
            SetSkillLevel(hero, skillId, maxLevel, heroDatabase.GetGoldToUpgradeMaxSkill(level, maxLevel));
        }

        private void SetSkillLevel(BaseHero hero, int skillId, int level, int gold)
        {
            var player = Singleton<PlayerManager>.Instance;
            if (!player.IsValueVaild(PlayerResourceType.Gold, gold, true))
            {
                return;
            }
            player.ConsumeResourceValue(PlayerResourceType.Gold, -gold);
            hero.SkillLevels[skillId] = level;
            SaveData();
            Singleton<EventDispatcher>.Instance.Dispatch(new SkillUpgradeEvent(hero.HeroId, skillId));
        }

        /// <summary>
        /// Gives an owned hero its next star: the costs and the hero fragments are spent, and the hero starts
        /// the new star at level 1.
        /// </summary>
        public void UpgradeHero(HeroId heroId, HeroUpgradeData upgradeData)
        {
            var hero = GetHero(heroId);
            Singleton<PlayerManager>.Instance.ConsumeResourceValue(upgradeData.UpgradeCostList, -1);
            if (upgradeData.HeroFragmentValue != null && upgradeData.HeroFragmentValue.ItemValue > 0)
            {
                Singleton<InventoryManager>.Instance.ConsumeItems(new List<ItemIdWithvalue> { upgradeData.HeroFragmentValue });
                Singleton<DatabaseManager>.Instance.ItemDatabaseManager.SaveDataFile();
            }
            hero.HeroStar++;
            hero.HeroLevel = 1;
            hero.HeroExp = 0;
            SaveData();
        }

        /// <summary>
        /// Gives each owned hero of the team the exp, the exp within its level: the level rises while the exp reaches the
        /// next level's, up to the max level.
        /// </summary>
        public void GainExp(List<HeroId> team, int exp)
        {
            var formula = Singleton<DatabaseManager>.Instance.HeroDatabaseManager.LevelFormula;
            int maxLevel = Singleton<GameConfigManager>.Instance.GetValue().HERO_LEVEL_MAX;
            foreach (var hero in Data.Heroes.FindAll(hero => team.Contains(hero.HeroId)))
            {
                hero.HeroExp += exp;
                while (hero.HeroLevel < maxLevel && hero.HeroExp >= formula.GetExpForLevel(hero.HeroStar, hero.HeroLevel + 1))
                {
                    hero.HeroExp -= formula.GetExpForLevel(hero.HeroStar, hero.HeroLevel + 1);
                    hero.HeroLevel++;
                }
            }
            SaveData();
        }

        public void SaveData()
        {
            FileHelper.SaveDataToFile(Data, DataFile);
        }

        /// <summary>
        /// The player's heroes and teams; a team is a list of slots, HeroId.None where a slot is empty.
        /// </summary>
        [Serializable]
        public class PlayerHeroData : SaveableClass
        {
            public const int TeamSize = 5;
            public List<BaseHero> Heroes = new List<BaseHero>();
            public Dictionary<TeamId, List<HeroId>> Teams = new Dictionary<TeamId, List<HeroId>>();

            public List<HeroId> GetTeam(TeamId teamId)
            {
                if (!Teams.TryGetValue(teamId, out var team))
                {
                    team = Enumerable.Repeat(HeroId.None, TeamSize).ToList();
                    Teams[teamId] = team;
                }
                return team;
            }
        }
    }

    public enum TeamId
    {
        CongThanhChien,
        Tower
    }
}
