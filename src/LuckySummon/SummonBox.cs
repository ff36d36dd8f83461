/*
 * Implements a summon box's loot rolls and opening rules. GetRandomItem picks a rarity tier by
 * comparing a 0-99 roll with the tier rates in SummonBoxData, then picks a uniform item from that
 * tier. GetItem and GetItemByStar wrap it and grant the result through CollectItem, which adds
 * inventory items or unlocks new heroes. RequestOpenBox handles a click: a free box past its
 * cooldown opens at once with one item and its open time is saved; a paid box asks for purchase
 * confirmation, and the confirm popup then calls OpenBox. Cooldown state lives in the shared
 * LuckyBoxColdDownTimeData, keyed by box type and stored in DateTime ticks.
 */
using System;
using System.Collections.Generic;
using CreepSystem.Models;
using DG.Tweening;
using Database;
using GameConfigs;
using Hero.Manager;
using Hero.UI_Controler;
using Inventory.LogicManger;
using Inventory.Models;
using LuckySummon.Ui;
using Managers.Inventory;
using Popups;
using UnityEngine;
using UnityEngine.UI;

namespace LuckySummon
{
    /// <summary>
    /// xử lý khi mở một cái hũ
    /// Mỗi hũ sẽ chứa danh sách các list, tùy theo rank mà có tỷ lệ khác nhau
    /// </summary>
    public class SummonBox : MonoBehaviour
    {
        [SerializeField] public LuckySummonBoxData SummonBoxData;
        [SerializeField] private LuckyBoxType boxType;

        public LuckyBoxType BoxType
        {
            get { return boxType; }
            set { boxType = value; }
        }

        private LuckyBoxColdDownTimeData _boxColdDownTimeData;
        private ItemDatabaseManager itemDatabaseManager;
        private HeroDatabaseManager heroDatabaseManager;
        private HeroManager heroManager;
        private GameEvent.EventDispatcher eventDispatcher;

        private List<LuckySummonItem> itemList = new List<LuckySummonItem>();
        /// <summary>
        /// Cooldown length in ticks. Awake replaces the one-hour default with FREE_BOX_COOLDOWN,
        /// which is then compared with DateTime ticks, so that config value must be in ticks too.
        /// </summary>
        private long _colddownTime = TimeHelper.OneHour;

        private void Awake()
        {
            _boxColdDownTimeData = Common.Utilities.Singleton<LuckyBoxColdDownTimeData>.Instance;
            eventDispatcher = Common.Utilities.Singleton<GameEvent.EventDispatcher>.Instance;
            _colddownTime = Common.Utilities.Singleton<GameConfigManager>.Instance.GetValue().FREE_BOX_COOLDOWN;
            itemDatabaseManager = Common.Utilities.Singleton<Managers.Inventory.InventoryManager>.Instance
                .ItemDatabaseManager;
            heroDatabaseManager = Common.Utilities.Singleton<Database.DatabaseManager>.Instance.HeroDatabaseManager;
            heroManager = Common.Utilities.Singleton<HeroManager>.Instance;
        }

        /// <summary>
        /// Get random 
        /// </summary>
        /// <returns></returns>
        public LuckySummonItem GetRandomItem()
        {
            LuckySummonItem summonItem = null;
            // Integer range is 0..99 inclusive. Normal wins on 0..normalRate - 1, so a normalRate
            // of 60 covers 60 of the 100 values.
            var random = UnityEngine.Random.Range(0, 100);
            List<LuckySummonItem> targetList;
            var normalRate = SummonBoxData.NormalList.Rate;
            var rareRate = SummonBoxData.RareList.Rate;
            var legendRate = SummonBoxData.LegendList.Rate;

            // The thresholds add up. With rates 60/30/10: rolls 0-59 give normal, 60-89 rare,
            // 90-99 legend. Legend takes every roll left over, so rates summing below 100 enlarge
            // it and rates reaching 100 or more before it shut it out.
            if (random < normalRate)
            {
                targetList = SummonBoxData.NormalList.ItemList;
            }
            else if (random < normalRate + rareRate)
            {
                targetList = SummonBoxData.RareList.ItemList;
            }
            else
            {
                targetList = SummonBoxData.LegendList.ItemList;
            }

            int amount = targetList.Count;
            // The integer Range excludes its maximum, so the index runs from 0 to Count-1. An
            // empty tier gives Range(0,0), which is 0, and indexing then throws.
            summonItem = targetList[UnityEngine.Random.Range(0, amount)];
            return summonItem;
        }

        /// <summary>
        /// Get an item with star>= input star
        /// </summary>
        /// <param name="star"></param>
        /// <returns></returns>
        public LuckySummonItem GetItemByStar(int star = 0)
        {
            // The managers are fetched here as well when Awake has not set them yet.
            if (itemDatabaseManager == null)
            {
                itemDatabaseManager = Common.Utilities.Singleton<Managers.Inventory.InventoryManager>.Instance
                .ItemDatabaseManager;
            }

            if (heroDatabaseManager == null)
            {
                heroDatabaseManager = Common.Utilities.Singleton<Database.DatabaseManager>.Instance.HeroDatabaseManager;
            }

            if (heroManager == null)
            {
                heroManager = Common.Utilities.Singleton<HeroManager>.Instance;
            }

            LuckySummonItem item = GetRandomItem();
            int itemStar = itemDatabaseManager.GetStar(item.ItemId);

            // The loop has no cap: it ends only when a roll reaches the requested star.
            while (itemStar < star)
            {
                item = GetRandomItem();
                itemStar = itemDatabaseManager.GetStar(item.ItemId);
            }

            // Unlike GetItem, this grants the rolled entry as it is, with no hero-to-fragment
            // conversion.
            CollectItem(item);
            return item;
        }

        /// <summary>
        /// Get item from box
        /// </summary>
        /// <returns>item instance</returns>
        public LuckySummonItem GetItem()
        {
            if (itemDatabaseManager == null)
            {
                itemDatabaseManager = Common.Utilities.Singleton<Managers.Inventory.InventoryManager>.Instance
                .ItemDatabaseManager;
            }

            if (heroDatabaseManager == null)
            {
                heroDatabaseManager = Common.Utilities.Singleton<Database.DatabaseManager>.Instance.HeroDatabaseManager;
            }

            if (heroManager == null)
            {
                heroManager = Common.Utilities.Singleton<HeroManager>.Instance;
            }

            LuckySummonItem item = GetRandomItem();

            //if target is item
            if (item.ItemId >= 0)
            {
                CollectItem(item);
            }
            else
            {
                // A hero the player already owns, or an empty hero slot, becomes fragments, in a
                // new entry, so the shared loot table keeps its hero.
                if (item.HeroId == Hero.Data.HeroId.None || heroManager.IsContainHero(item.HeroId))
                {
                    int fragId = itemDatabaseManager.GetHeroFragmentId(item.HeroId);
                    item = new LuckySummonItem();
                    item.HeroId = Hero.Data.HeroId.None;
                    item.ItemId = fragId;
                    // A fragment id of 0 gives a value of 1; any other id gives
                    // NUMBER_FRAG_PER_HERO from the config.
                    item.Value = (fragId == 0) ? 1 : Common.Utilities.Singleton<GameConfigManager>.Instance.Config.NUMBER_FRAG_PER_HERO;
                    CollectItem(item);
                }
                else
                {
                    CollectItem(item);
                }
            }

            return item;
        }

        /// <summary>
        /// Items: the database BaseItem is reset and given the rolled value, then the item is added
        /// to the inventory. Heroes: only a hero not yet owned is fetched at HeroStar, added and
        /// reported as an UnlockHero quest step; an owned hero or None grants nothing here.
        /// </summary>
        private void CollectItem(LuckySummonItem item)
        {
            if (item.ItemId >= 0)
            {
                BaseItem itemBase = itemDatabaseManager.GetItemById(item.ItemId);
                itemBase.ResetItem();
                itemBase.ItemValue = item.Value;
                Common.Utilities.Singleton<Managers.Inventory.InventoryManager>.Instance
                    .AddItem(item.ItemId, item.Value);
            }
            else
            {
                if (item.HeroId != Hero.Data.HeroId.None && !heroManager.IsContainHero(item.HeroId))
                {
                    var hero = heroDatabaseManager.GetHero(item.HeroId, item.HeroStar);
                    heroManager.AddHero(hero);

                    eventDispatcher.Dispatch<ReportQuestDataEvent>(
                        new ReportQuestDataEvent(QuestSystem.EQuestType.UnlockHero, 1));
                }
            }
        }

        public void RequestOpenBox()
        {
            // The checks run left to right: IsFreeOpenAvaiable(true) shows a wait message while on
            // cooldown, ValidateItemSlot returns true, and the inventory must have room for one
            // item.
            if (boxType == LuckyBoxType.FreeBox && IsFreeOpenAvaiable(true)
                && ValidateItemSlot()
                && !Common.Utilities.Singleton<Managers.Inventory.InventoryManager>.Instance.IsInventoryFull(1))
            {
                List<LuckySummonItem> list = new List<LuckySummonItem>();
                // The open time is saved before rolling, as DateTime.Now ticks, the same clock
                // IsFreeOpenAvaiable uses.
                _boxColdDownTimeData.UpdateLastTimeFreeOpenBox(boxType, DateTime.Now.Ticks);
                list.Add(GetItem());
                // Dispatch order: the reward list first (the scene manager starts the effect),
                // then the UI refresh (the card starts its countdown), then the quest report.
                eventDispatcher.Dispatch(new GameEvent.Events.LuckySummonBox.GetSummonListRewardEvent(list));
                eventDispatcher.Dispatch(new GameEvent.LuckySummonBox.RefreshBoxUiEvent());
                eventDispatcher.Dispatch(new ReportQuestDataEvent(QuestSystem.EQuestType.ChestSummon, 1));
            }
            else
            {
                // A free box that fails any check stops here. A paid box never passes the first
                // check, so every click on it sends a buy request.
                if (boxType != LuckyBoxType.FreeBox)
                {
                    eventDispatcher.Dispatch(new GameEvent.LuckySummonBox.RequestBuyBox(this));
                }
            }
        }

        private bool ValidateItemSlot()
        {
            return true;
        }

        /// <summary>
        /// Open the box, summon items
        /// </summary>
        public void OpenBox()
        {
            List<LuckySummonItem> items = new List<LuckySummonItem>();

            // Rolls TotalItemSummon-1 ordinary items; with 5 that makes 4 rolls before the final
            // one. With 0 nothing is rolled, and with 1 only the guaranteed slot below runs.
            for (int i = 0; i < SummonBoxData.TotalItemSummon - 1; i++)
            {
                var item = GetItem();
                items.Add(item);
            }

            if (items.Count < SummonBoxData.TotalItemSummon)
            {
                // The last slot uses GetItemByStar unless an earlier inventory item already
                // reaches StarGuarantee. Hero entries never count toward the guarantee.
                var item = (IsExitsItemAbove(SummonBoxData.StarGuarantee, items) == false) ? 
                    GetItemByStar(SummonBoxData.StarGuarantee) : GetItem();
                items.Add(item);
            }
			
            // Both databases are saved once, after every roll, before the events go out.
            heroDatabaseManager.SaveData();
            itemDatabaseManager.SaveDataFile();
            eventDispatcher.Dispatch(new GameEvent.LuckySummonBox.RefreshBoxUiEvent());
            eventDispatcher.Dispatch(new GameEvent.Events.LuckySummonBox.GetSummonListRewardEvent(items));
            eventDispatcher.Dispatch(new ReportQuestDataEvent(QuestSystem.EQuestType.ChestSummon, 1));
        }

        /// <summary>
        /// Check whether items contain a hero with at least five stars
        /// </summary>
        /// <param name="items"></param>
        /// <returns></returns>
        private bool IsExitFiveStarHero(List<LuckySummonItem> items)
        {
            foreach (var item in items)
            {
                if (item.ItemId < 0)
                {
                    //item is hero
                    if (item.HeroStar >= 5)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Check whether items contain a hero with at least the given stars
        /// </summary>
        /// <param name="star"></param>
        /// <param name="items"></param>
        /// <returns></returns>
        private bool IsExitHeroAbove(int star, List<LuckySummonItem> items)
        {
            foreach (var item in items)
            {
                if (item.ItemId < 0)
                {
                    //item is hero
                    if (item.HeroStar >= star)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Check whether items contain an item with at least the given stars
        /// </summary>
        /// <param name="star"></param>
        /// <param name="items"></param>
        /// <returns></returns>
        private bool IsExitsItemAbove(int star, List<LuckySummonItem> items)
        {
            foreach (var item in items)
            {
                if (item.ItemId >= 0)
                {
                    // Ids missing from the item database are skipped rather than counted.
                    BaseItem target = itemDatabaseManager.GetItemById(item.ItemId);
                    if (target != null && target.ItemStar >= star)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Check whether items contain an item with at least five stars
        /// </summary>
        /// <param name="items"></param>
        /// <returns></returns>
        private bool IsExitsFiveStarItem(List<LuckySummonItem> items)
        {
            foreach (var item in items)
            {
                if (item.ItemId >= 0)
                {
                    BaseItem target = itemDatabaseManager.GetItemById(item.ItemId);
                    if (target != null && target.ItemStar >= 5)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns false for a negative stored time. Otherwise it allows opening when last +
        /// cooldown &lt;= now. Example with a one-hour cooldown and last open at T: at T+30 min
        /// diff is T-30 min &lt; T, so it returns false with 30 minutes left; at T+1 h diff equals
        /// T, so it returns true.
        /// </summary>
        public bool IsFreeOpenAvaiable(bool fireEvent = false)
        {
            //check cold down
            long lastTimeFreeOpenBox = _boxColdDownTimeData.GetLastTimeFreeOpenOfBox(boxType);

            if (lastTimeFreeOpenBox >= 0)
            {
                long now = DateTime.Now.Ticks;
                long diff = now - _colddownTime;

                if (diff < lastTimeFreeOpenBox)
                {
                    if (fireEvent)
                    {
                        long nowTime = GetColdDownTime();
                        TimeSpan timer = TimeSpan.FromTicks(nowTime);
                        var timerStr = string.Format("{0:D2}h : {1:D2}m : {2:D2}s", timer.Hours, timer.Minutes, timer.Seconds);
                        string str = string.Format(GameSettingManager.GetString("TextCantOpenFreeChest"), timerStr);
                        // Each "$" in the localized text becomes a line break.
                        str = str.Replace("$", Environment.NewLine);
                        eventDispatcher.Dispatch(new GameEvent.Events.Popup.OpenMessagePopupEvent(str));
                    }

                    return false;
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Gives the remaining wait in ticks: positive while waiting, zero or negative once the box
        /// is free. It does not check for a negative stored time.
        /// </summary>
        public long GetColdDownTime()
        {
            long now = DateTime.Now.Ticks;
            long lastTimeFreeOpenBox = _boxColdDownTimeData.GetLastTimeFreeOpenOfBox(boxType);
            long nextTimeOpenFreeItem = lastTimeFreeOpenBox + _colddownTime;

            return nextTimeOpenFreeItem - now;
        }
    }
}
