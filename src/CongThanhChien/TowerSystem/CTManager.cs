using System;
using System.Collections.Generic;
using Common.Utilities;
using CongThanhChien.TowerSystem.Models;
using CongThanhChien.TowerSystem.UiControler;
using CreepSystem.Models;
using Gameplay;
using Hero.Data;
using Managers.Inventory;
using PlayerData;
using UniRx;
using UnityEngine;

namespace CongThanhChien.TowerSystem
{
    /// <summary>
    /// The siege mode: its maps, the heroes' daily plays, the shop with its timed and paid refreshes, and the
    /// player's towers and capitals with their levels, evolve stages and skills. The data is read from the game
    /// data; the player's state is kept in the save folder.
    /// </summary>
    public class CTManager : Singleton<CTManager>
    {
        private const string DataFile = "/siege.dat";
        private CTDatabase _database;
        private CTPlayerData _data;

        private CTDatabase Database => _database ?? (_database = Resources.Load<CTDatabase>("Data/CongThanhChien/CT Database"));

        private CTPlayerData Data
        {
            get
            {
                if (_data == null)
                {
                    _data = FileHelper.LoadPlayerResourceFromFile<CTPlayerData>(DataFile) ?? NewPlayerData();
                }
                return _data;
            }
        }

        private CTPlayerData NewPlayerData()
        {
            var data = new CTPlayerData();
            foreach (var towerId in Database.StartTowers)
            {
                var tower = GetBaseTower(towerId);
                data.Towers.Add(new CTTowerData { Id = towerId, SkillsLevel = tower.SkillIds.ConvertAll(skill => 0) });
                if ((int)towerId >= 100)
                {
                    data.CurrentNexus = towerId;
                }
                else if (data.CurrentTower == TowerId.None)
                {
                    data.CurrentTower = towerId;
                }
            }
            return data;
        }

        public CTDatabase GetDatabase()
        {
            return Database;
        }

        public CTCapitalUpgradeData UpgradeDataBase()
        {
            return Database.CapitalUpgradeData;
        }

        private void SaveData()
        {
            FileHelper.SaveDataToFile(Data, DataFile);
        }

        #region Maps

        public List<CTMapData> GetMapDataList()
        {
            return Database.Maps;
        }

        public CTMapData GetMapData(int mapId)
        {
            return Database.Maps[mapId];
        }

        public int GetIdLastMapUnlocked()
        {
            return Data.LastMapUnlocked;
        }

        /// <summary>A won map opens the next one.</summary>
        public void OnMapWon(int mapId)
        {
            if (mapId == Data.LastMapUnlocked && mapId + 1 < Database.Maps.Count)
            {
                Data.LastMapUnlocked = mapId + 1;
                SaveData();
            }
        }

        public CTTeamData GetTeamDataFromMap(CTMapData map)
        {
            return new CTTeamData { HeroList = map.HeroList, CapitalData = map.CapitalData, TowerData = map.TowerData };
        }

        /// <summary>
        /// The player's side: the heroes given, with the current capital and tower.
        /// </summary>
        public CTTeamData GetUserTeamData(List<Hero.Models.MinimalHeroData> heroes)
        {
            return new CTTeamData { HeroList = heroes, CapitalData = GetTowerData(Data.CurrentNexus), TowerData = GetTowerData(Data.CurrentTower) };
        }

        public List<RewardAndGiftStruct> GetRewardData(int mapId)
        {
            return new List<RewardAndGiftStruct>(Database.Maps[mapId].Rewards);
        }

        public List<CreepId> GetCreeps()
        {
            return Database.Creeps;
        }

        /// <summary>
        /// Whether the player has the entry cost; a shortage is reported.
        /// </summary>
        public bool CheckResourceToPlay()
        {
            return Singleton<PlayerManager>.Instance.IsValueVaild(Database.ResourceToPlay, 1, true);
        }

        #endregion

        #region Hero plays

        public int GetHeroPlayCount(HeroId heroId)
        {
            return Data.HeroPlayCount.TryGetValue(heroId, out var count) ? count : 0;
        }

        public bool IsHeroPlayCountVail(HeroId heroId)
        {
            return GetHeroPlayCount(heroId) < Database.HeroPlayCount;
        }

        /// <summary>
        /// Each hero of the team spends one of today's plays.
        /// </summary>
        public void OnHeroesEnterBattle(List<HeroId> team)
        {
            foreach (var heroId in team)
            {
                if (heroId != HeroId.None)
                {
                    Data.HeroPlayCount[heroId] = GetHeroPlayCount(heroId) + 1;
                }
            }
            SaveData();
        }

        /// <summary>
        /// On a new day, every hero has all its plays again.
        /// </summary>
        public void CheckTimeAndResetHeroPlayCount()
        {
            if (Data.LastHeroPlayReset >= DateTime.Today.Ticks)
            {
                return;
            }
            Data.HeroPlayCount.Clear();
            Data.LastHeroPlayReset = DateTime.Today.Ticks;
            SaveData();
        }

        #endregion

        #region Shop

        public List<CTShopItemData> GetCurrentShopItem()
        {
            return Data.ShopItems.ConvertAll(index => Database.ShopItems[index]);
        }

        public IList<int> GetCurrentItemBuyCount()
        {
            return Data.ShopBuyCount;
        }

        public int GetCurrentRefreshTime()
        {
            return Data.ShopRefreshLeft;
        }

        public long GetNextTimeShopReset()
        {
            return Data.NextShopReset;
        }

        /// <summary>
        /// Once the reset time has passed, the shop draws new items and its paid refreshes are full again.
        /// </summary>
        public void CheckTimeNResetShop()
        {
            if (DateTime.Now.Ticks < Data.NextShopReset)
            {
                return;
            }
            Data.ShopRefreshLeft = Database.MaximumShopRefreshTime;
            Data.NextShopReset = DateTime.Now.AddMinutes(Database.ShopResetMinutes).Ticks;
            RefreshShop();
        }

        /// <summary>
        /// A paid refresh: while refreshes are left and the player has the cost, the shop draws new items.
        /// </summary>
        public void OnForceRefreshShop()
        {
            var player = Singleton<PlayerManager>.Instance;
            if (Data.ShopRefreshLeft <= 0 || !player.IsValueVaild(Database.RefreshShopValue, 1, true))
            {
                return;
            }
            player.ConsumeResourceValue(Database.RefreshShopValue.ResourceType, -Database.RefreshShopValue.Value);
            Data.ShopRefreshLeft--;
            RefreshShop();
        }

        private void RefreshShop()
        {
            var pool = new List<int>();
            for (int i = 0; i < Database.ShopItems.Count; i++)
            {
                pool.Add(i);
            }
            Data.ShopItems.Clear();
            Data.ShopBuyCount.Clear();
            while (Data.ShopItems.Count < Database.ShopItemCount && pool.Count > 0)
            {
                int pick = UnityEngine.Random.Range(0, pool.Count);
                Data.ShopItems.Add(pool[pick]);
                Data.ShopBuyCount.Add(0);
                pool.RemoveAt(pick);
            }
            SaveData();
            MessageBroker.Default.Publish(new CTEventShopRefresh());
        }

        /// <summary>
        /// Buys the item of the slot once, for its price; the item goes to the inventory.
        /// </summary>
        public void OnBuyItem(int slotId)
        {
            var item = GetCurrentShopItem()[slotId];
            var player = Singleton<PlayerManager>.Instance;
            if (Data.ShopBuyCount[slotId] >= 1 || !player.IsValueVaild(item.Price, 1, true))
            {
                return;
            }
            player.ConsumeResourceValue(item.Price.ResourceType, -item.Price.Value);
            Singleton<InventoryManager>.Instance.AddItem(item.Item.ItemId, item.Item.ItemValue);
            Data.ShopBuyCount[slotId]++;
            SaveData();
            MessageBroker.Default.Publish(new CTEventShopRefresh());
        }

        #endregion

        #region Towers

        public TowerId GetCurrentTower()
        {
            return Data.CurrentTower;
        }

        public TowerId GetCurrentNexus()
        {
            return Data.CurrentNexus;
        }

        public bool IsOwnTower(TowerId towerId)
        {
            return GetTowerData(towerId) != null;
        }

        private CTTowerData GetTowerData(TowerId towerId)
        {
            return Data.Towers.Find(tower => tower.Id == towerId);
        }

        private CTTowerModel GetBaseTower(TowerId towerId)
        {
            return Database.Towers.Find(tower => tower.Id == towerId);
        }

        /// <summary>
        /// The tower as the player has it, or null when the player does not have it.
        /// </summary>
        public CTTowerModel GetFullDataUserTower(TowerId towerId)
        {
            var state = GetTowerData(towerId);
            if (state == null)
            {
                return null;
            }
            var tower = GetFullDataTower(towerId, state.Level);
            tower.UpgradeLevel = state.UpgradeLevel;
            tower.SkillsLevel = new List<int>(state.SkillsLevel);
            return tower;
        }

        /// <summary>
        /// The tower of the game's data at the given level; a tower gains a star each TowerChangeVisualLevel
        /// levels.
        /// </summary>
        public CTTowerModel GetFullDataTower(TowerId towerId, int level = 0)
        {
            var baseTower = GetBaseTower(towerId);
            if (baseTower == null)
            {
                return null;
            }
            var tower = baseTower.GetCopy();
            tower.Level = level;
            tower.Star = level / Database.TowerChangeVisualLevel + 1;
            tower.SkillsLevel = tower.SkillIds.ConvertAll(skill => 0);
            return tower;
        }

        public CTTowerVisual GetTowerVisual(TowerId towerId)
        {
            return Database.TowerVisuals.Find(visual => visual.Id == towerId);
        }

        /// <summary>
        /// A capital's stats grow with its evolve stage.
        /// </summary>
        public CTTowerAttribute GetCapitalAttribute(CTTowerModel capital)
        {
            return capital.GetHeroBaseAttribute(capital.UpgradeLevel + 1);
        }

        public CharacterBaseStats GetNexusStats(CTTowerModel capital)
        {
            var attribute = GetCapitalAttribute(capital);
            return new CharacterBaseStats { Health = attribute.Health, Damage = attribute.Damage, Armor = attribute.Armor, AttackSpeed = attribute.AttackSpeed };
        }

        public CTUpgradeData GetTowerUpgradeData(int level)
        {
            return level < Database.TowerUpgradeData.Count ? Database.TowerUpgradeData[level] : null;
        }

        /// <summary>
        /// Raises an owned tower by the given levels, each for its cost, up to the max level; a capital stops at
        /// the last level of its evolve stage.
        /// </summary>
        public void UpgradeTowerLevel(TowerId towerId, int count)
        {
            var tower = GetTowerData(towerId);
            var player = Singleton<PlayerManager>.Instance;
            for (int i = 0; i < count && tower != null; i++)
            {
                bool isStageEnd = (int)towerId >= 100 && tower.Level >= GetStageLastLevel(tower);
                var cost = GetTowerUpgradeData(tower.Level);
                if (tower.Level >= Database.TowerLevelMax - 1 || isStageEnd || cost == null || !player.IsValueVaild(cost.UpgradeCostList, 1, true))
                {
                    break;
                }
                player.ConsumeResourceValue(cost.UpgradeCostList, -1);
                tower.Level++;
                SaveData();
                MessageBroker.Default.Publish(new CTEventTowerLevelUp());
            }
        }

        /// <summary>
        /// A capital at the last level of its stage evolves to the next stage for the stage's cost.
        /// </summary>
        public void EvolveCapital(TowerId towerId)
        {
            var capital = GetTowerData(towerId);
            var player = Singleton<PlayerManager>.Instance;
            if (capital == null || capital.Level < GetStageLastLevel(capital) || capital.Level >= Database.TowerLevelMax - 1)
            {
                return;
            }
            var cost = Database.CapitalUpgradeData.CapitalUpgradeResourceList[capital.UpgradeLevel];
            if (!player.IsValueVaild(cost, 1, true))
            {
                return;
            }
            player.ConsumeResourceValue(cost.ResourceType, -cost.Value);
            capital.UpgradeLevel++;
            SaveData();
            MessageBroker.Default.Publish(new CTEventTowerLevelUp());
        }

        /// <summary>
        /// The last level a capital reaches before it evolves to its next stage.
        /// </summary>
        private int GetStageLastLevel(CTTowerData capital)
        {
            return (capital.UpgradeLevel + 1) * Database.CapitalUpgradeData.CapitalUpgradeLevelStep - 1;
        }

        #endregion

        #region Skills

        public CTSkillData GetSkillData(TowerSkillId skillId)
        {
            return Database.Skills.Find(skill => skill.Id == skillId);
        }

        public Sprite GetSkillIcon(TowerSkillId skillId)
        {
            return GetSkillData(skillId).Icon;
        }

        public List<VisualSkillDataConfig> GetSkillDataConfig(TowerId towerId, int skillIndex, int skillLevel)
        {
            return GetSkillData(GetBaseTower(towerId).SkillIds[skillIndex]).Levels[skillLevel].Attributes;
        }

        public CTUpgradeData GetResourceForUpgradeSkill(int skillLevel)
        {
            return Database.SkillUpgradeData[skillLevel];
        }

        /// <summary>
        /// Raises a skill of an owned tower by one level for its cost; a skill stays below the tower's level
        /// and the max skill level.
        /// </summary>
        public void UpgradeTowerSkill(TowerId towerId, int skillIndex)
        {
            var tower = GetTowerData(towerId);
            var player = Singleton<PlayerManager>.Instance;
            if (tower == null)
            {
                return;
            }
            int level = tower.SkillsLevel[skillIndex];
            if (level >= Database.SkillLevelMax - 1 || level >= tower.Level
                || !player.IsValueVaild(GetResourceForUpgradeSkill(level).UpgradeCostList, 1, true))
            {
                return;
            }
            player.ConsumeResourceValue(GetResourceForUpgradeSkill(level).UpgradeCostList, -1);
            tower.SkillsLevel[skillIndex]++;
            SaveData();
            MessageBroker.Default.Publish(new CTEventSkillLevelUp());
        }

        #endregion

        [Serializable]
        private class CTPlayerData : SaveableClass
        {
            public int LastMapUnlocked;
            public Dictionary<HeroId, int> HeroPlayCount = new Dictionary<HeroId, int>();
            public long LastHeroPlayReset;
            public List<int> ShopItems = new List<int>();
            public List<int> ShopBuyCount = new List<int>();
            public int ShopRefreshLeft;
            public long NextShopReset;
            public List<CTTowerData> Towers = new List<CTTowerData>();
            public TowerId CurrentTower;
            public TowerId CurrentNexus;
        }
    }
}
