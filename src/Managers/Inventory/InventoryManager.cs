/*
 * Holds the player's item storage and each hero's equipped slots in memory and routes resource IDs
 * to PlayerManager instead of storage. Awake caches the singletons, then Init loads both
 * collections from the item database manager on Start and again on every cloud-restore event, so
 * Awake must run first. Adding, consuming, crafting, selling and equipping all funnel into AddItem
 * and ChangeItemValue. Those adjust stack counts, drop entries that reach zero and announce
 * changes on EventDispatcher and the UniRx MessageBroker. Most public mutators finish with
 * SaveDataFile, while capacity checks count stack sizes against the InventorySlot resource.
 */
using System;
using System.Collections.Generic;
using Common.Utilities;

using Database;
using GameConfigs;
using GameEvent;
using GameEvent.Events;
using GameEvent.Events.Inventory;
using GameNotification;
using Hero.Data;
using Inventory.LogicManger;
using Inventory.Models;
using Models.Inventory;
using Managers.Inventory;
using PlayerData;
using Scene_Main_Menu.Special_Shop.Data;
using UniRx;
using UnityEngine;
using Random = UnityEngine.Random;
using GameEvent.Events.Common;
using GameEvent.Events.Popup;
using GameSetting;
using CraftSystem.Models;
using LTSEvent.Data;
using QuestSystem;
using System.Linq;
using Common.Handlers.PopUps.PopupDialyQuest;
using GameEvent.Events.Notification;

namespace Managers.Inventory
{
    public class InventoryManager : Singleton<InventoryManager>
    {
        ItemDatabaseManager itemDatabaseManager;
        /// <summary>
        /// One entry per item id is expected, and ItemValue is the stack count. Every lookup scans
        /// linearly and acts on the first match. ChangeItemValue removes an entry once its count
        /// falls to zero or below.
        /// </summary>
        [SerializeField] private List<BaseItem> _storage = new List<BaseItem>();
        /// <summary>
        /// Maps a hero to its slot index and then to the item in that slot. Items placed by
        /// EquipItem are copies with ItemValue 1, and EquipItem and GetFreeSlot use slots 0–5.
        /// </summary>
        private Dictionary<HeroId, Dictionary<int, BaseItem>> _heroInventory = new Dictionary<HeroId, Dictionary<int, BaseItem>>();
        private EventDispatcher _eventDispatcher;
        private PlayerManager _playerManager;
        public ItemDatabaseManager ItemDatabaseManager => itemDatabaseManager;
        /// <summary>
        /// Each access builds a new list, so adding or removing entries on it leaves _storage
        /// unchanged. The BaseItem objects are the same instances, so editing their ItemValue does
        /// change storage.
        /// </summary>
        public List<BaseItem> Storage => new List<BaseItem>(_storage);
        public Dictionary<HeroId, Dictionary<int, BaseItem>> HeroInventory
        {
            get => _heroInventory;
            set => _heroInventory = value;
        }
        
        /// <summary>
        /// A hero with an entry gets the live dictionary. Otherwise the caller gets a new empty
        /// dictionary that is not stored, so writes to it are lost.
        /// </summary>
        public Dictionary<int, BaseItem> GetHeroItems(HeroId heroId)
        {
            if (_heroInventory.ContainsKey(heroId))
            {
                return _heroInventory[heroId];
            }
            else
            {
                return new Dictionary<int, BaseItem>();
            }
            
        }
        
        /// <summary>
        /// Ids come out in dictionary enumeration order, which need not follow slot numbers. An
        /// unknown hero yields an empty list.
        /// </summary>
        public List<int> GetHeroItemIdList(HeroId id)
        {
            List<int> list = new List<int>();
            if (_heroInventory.ContainsKey(id))
            {
                Dictionary<int, BaseItem> dic = _heroInventory[id];
                foreach (var keyValuePair in dic)
                {
                    list.Add(keyValuePair.Value.ItemId);
                }
            }

            return list;
        }


        /// <summary>
        /// Caches dependencies before Start runs Init, which reads itemDatabaseManager. The
        /// listener reloads state whenever cloud data is restored.
        /// </summary>
        void Awake()
        {
            itemDatabaseManager = Singleton<DatabaseManager>.Instance.ItemDatabaseManager;
            _eventDispatcher = Singleton<EventDispatcher>.Instance;
            _playerManager = Singleton<PlayerManager>.Instance;
            _eventDispatcher.AddListener<CloudDataRestoredEvent>(HandleOnCloudDataRestored);
        }

        /// <summary>
        /// Rebuilds in-memory state from the restored database, discarding whatever was held
        /// before.
        /// </summary>
        private void HandleOnCloudDataRestored(CloudDataRestoredEvent a)
        {
            Init();
        }

        public void WarmUp()
        {
        }

        /// <summary>
        /// Undoes the subscription made in Awake. The null check covers the case where Awake never
        /// assigned the dispatcher.
        /// </summary>
        public void OnDisable()
        {
            if (_eventDispatcher != null)
                _eventDispatcher.RemoveListener<CloudDataRestoredEvent>(HandleOnCloudDataRestored);
        }

        void Start()
        {
            Init();
        }

        /// <summary>
        /// Replaces storage and hero equipment with the database manager's collections. It then
        /// runs CheckEventId, so stale event items are purged on every load.
        /// </summary>
        public void Init()
        {
            _storage = itemDatabaseManager.Storage;

            _heroInventory = itemDatabaseManager.HeroInventory;

            CheckEventId();
        }

        /// <summary>
        /// Applies delta to each entry with this id, and an id that is absent is silently ignored
        /// rather than added. The copy is taken before removal, so the event carries the
        /// post-change count. For example, a count of 3 with delta -5 becomes -2, the entry is
        /// removed, and the event reports -2. Nothing is saved here.
        /// </summary>
        public void ChangeItemValue(int itemId, int delta, bool isFireEvent = true)
        {
            for (int i = 0; i < _storage.Count; i++)
            {
                if (_storage[i].ItemId == itemId)
                {
                    _storage[i].ItemValue += delta;
                    BaseItem item = _storage[i].GetCopy();
                    if (_storage[i].ItemValue <= 0)
                    {
                        _storage.RemoveAt(i);
                    }

                    if (isFireEvent)
                    {
                        // Events go out only after the count change, so listeners that read
                        // storage already see the new state.
                        Singleton<EventDispatcher>.Instance.Dispatch(new ItemValueChangeEvent(item));
                        
                        // use this event to active item-change event inside another component
                        MessageBroker.Default.Publish(new ItemValueChangeEvent(item));
                    }
                }
            }
        }

        /// <summary>
        /// IDs 190–199 are debited from PlayerManager with the amount negated; for example, {195,
        /// 100} becomes ConsumeResourceValue(Gold, -100). Every other id is taken from storage with
        /// change events. No balance is checked and nothing is saved.
        /// </summary>
        public void ConsumeItems(List<ItemIdWithvalue> itemList)
        {
            PlayerManager playerManager = Singleton<PlayerManager>.Instance;
            foreach (var item in itemList)
            {
                if (IsPlayerResource(item.ItemId))
                {
                   playerManager.ConsumeResourceValue(GetPlayerResourceType(item.ItemId), -item.ItemValue);
                }

                else ChangeItemValue(item.ItemId, -item.ItemValue);

            }
        }

        /// <summary>
        /// Unlike the overload above, this one does not route resource IDs to PlayerManager; every
        /// entry goes to storage. It saves once after the loop.
        /// </summary>
        public void ConsumeItems(List<BaseItem> items)
        {
            for (int i = 0; i < items.Count; i++)
            {
                ChangeItemValue(items[i].ItemId, -items[i].ItemValue);
            }

            Singleton<DatabaseManager>.Instance.ItemDatabaseManager.SaveDataFile();
        }

        /// <summary>
        /// Returns 0 for an absent id; otherwise returns the first matching stack count.
        /// </summary>
        private int GetValueOf(int itemId)
        {
            if (IsContainItem(itemId))
            {
                for (int i = 0; i < _storage.Count; i++)
                {
                    if (_storage[i].ItemId == itemId)
                    {
                        return _storage[i].ItemValue;
                    }
                }
            }

            return 0;
        }


        /// <summary>
        /// With getCopy false, the caller receives the live storage instance, and changing it
        /// changes storage directly. Returns null when no entry matches.
        /// </summary>
        public BaseItem GetItem(int itemId, bool getCopy = false)
        {
            for (int i = 0; i < _storage.Count; i++)
            {
                if (_storage[i].ItemId == itemId)
                {
                    return getCopy ? _storage[i].GetCopy() : _storage[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Filters fragment-type entries to the given hero and returns the first one's count, or 0
        /// when none match.
        /// </summary>
        public int GetHeroFragmentValue(HeroId id)
        {
            var heroFragmentList = GetItemListByType(ItemType.HeroFragmentItem);
            return heroFragmentList.Cast<HeroFragmentItem>().Where(heroFrag => heroFrag != null && heroFrag.HeroId == id)
                .Select(heroFrag => heroFrag.ItemValue).FirstOrDefault();
        }

        /// <summary>
        /// Looks up the single id written here and returns its stack count, or 0 when that id is
        /// not in storage.
        /// </summary>
        public int GetHeroFragementValue()
        {
            BaseItem item = _storage.Find(item => item.ItemId == 6011);

            if (item != null)
                return item.ItemValue;

            return 0;
        }

        /// <summary>
        /// Ids 190–200, ids from 6000 up and id 143 are not treated as storage items. Capacity and
        /// star filters use this to exclude them.
        /// </summary>
        public bool IsItem(int itemId)
        {
            if (itemId >= 190 && itemId <= 200)
                return false;
            if (itemId >= 6000)
                return false;
            if (itemId == 143)
                return false;

            return true;
        }

        /// <summary>
        /// Inclusive range, so 500 and 520 both count.
        /// </summary>
        public bool IsExpItem(int itemId)
        {
            return itemId >= 500 && itemId <= 520;
        }

        /// <summary>
        /// Reads live PlayerManager balances for 191 and 195–198. Every other id, including 192 and
        /// anything outside 190–199, gives 0.
        /// </summary>
        public int GetNoneItemValue(int itemId)
        {
            if (itemId >= 190 && itemId <= 199)
            {
                switch (itemId)
                {
                    case 191:
                        return Singleton<PlayerManager>.Instance.GetValue(PlayerResourceType.ArenaMedal);
                    case 195:
                        return Singleton<PlayerManager>.Instance.GetValue(PlayerResourceType.Gold);
                    case 196:
                        return Singleton<PlayerManager>.Instance.GetValue(PlayerResourceType.Gem);
                    case 197:
                        return Singleton<PlayerManager>.Instance.GetValue(PlayerResourceType.Stamina);
                    case 198:
                        return Singleton<PlayerManager>.Instance.GetValue(PlayerResourceType.Power);
                    default:
                        return 0;
                }
            }

            return 0;
        }

        /// <summary>
        /// IDs 190–200 are credited to PlayerManager with value passed as given; callers elsewhere
        /// pass negative amounts to debit. For example, AddItem(195, 500) adds 500 Gold. That path
        /// returns early, so it skips the save and the notification below.
        /// </summary>
        public void AddItem(int itemId, int value, bool fireEvent = true, bool checkFullInventory = true)
        {
            if (itemId >= 190 && itemId <= 200)
            {
                switch (itemId)
                {
                    case 191:
                        break;
                    case 192:
                        Singleton<PlayerManager>.Instance.ConsumeResourceValue(PlayerResourceType.CTCoin, value);
                        break;
                    case 195:
                        Singleton<PlayerManager>.Instance.ConsumeResourceValue(PlayerResourceType.Gold, value);
                        break;
                    case 196:
                        Singleton<PlayerManager>.Instance.ConsumeResourceValue(PlayerResourceType.Gem, value);
                        break;
                    case 197:
                        Singleton<PlayerManager>.Instance.ConsumeResourceValue(PlayerResourceType.Stamina, value);
                        break;
                    case 198:
                        Singleton<PlayerManager>.Instance.ConsumeResourceValue(PlayerResourceType.Power, value);
                        break;
                    default:
                        Debug.LogError("Wrong ID item");
                        break;
                }

                return;
            }

            // Re-reads the database manager, so this works even if Awake's cached reference is
            // stale after a reload.
            itemDatabaseManager = Singleton<DatabaseManager>.Instance.ItemDatabaseManager;

            // A full inventory only logs a warning, and the item is still added. Callers must
            // check IsInventoryFull themselves. checkFullInventory is passed as IsInventoryFull's
            // fireEvent flag, so it controls only whether the full-inventory popups are
            // dispatched.
            if (IsInventoryFull(value, checkFullInventory))
                Debug.LogWarning(
                    "full Slot roi, them buoc kiem tra vao -->InventoryManager.Instance.IsInventoryFull");

            // A new id is instantiated from the database, reset, given the requested count and
            // saved. fireEvent controls only the ItemAddedEvent. An existing id goes through
            // ChangeItemValue, which always raises its change events and does not save.
            if (!IsContainItem(itemId))
            {
                BaseItem item = itemDatabaseManager.GetItemById(itemId);
                if (item != null)
                {
                    item.ResetItem();
                    item.ItemValue = value;
                    _storage.Add(item);
                    if (fireEvent)
                        Singleton<EventDispatcher>.Instance.Dispatch(new ItemAddedEvent(item.GetCopy()));
                }

                Singleton<DatabaseManager>.Instance.ItemDatabaseManager.SaveDataFile();
            }
            else
            {
                ChangeItemValue(itemId, value);
            }

            // Published for every non-resource add, including when the id was not found in the
            // database.
            MessageBroker.Default.Publish(new OnAddNotifiValue(NotiCategory.Inventory, value));
        }

        /// <summary>
        /// fireEvent false suppresses ItemAddedEvent for new ids only. Existing ids still raise
        /// change events, and capacity popups can still appear.
        /// </summary>
        public void AddItemList(List<BaseItem> items)
        {
            for (int i = 0; i < items.Count; i++)
            {
                AddItem(items[i].ItemId, items[i].ItemValue, false);
            }
        }

        /// <summary>
        /// The reward popup receives the requested list as passed, regardless of what was actually
        /// stored.
        /// </summary>
        public void AddItemList(List<ItemIdWithvalue> items, bool displayPopupShowItems = false)
        {
            for (int i = 0; i < items.Count; i++)
            {
                AddItem(items[i].ItemId, items[i].ItemValue);
            }

            if (displayPopupShowItems)
            {
                MessageBroker.Default.Publish(new OpenPopupShowRewardV1Event(items, false));
            }
        }

        /// <summary>
        /// Removes one unit from each entry with this id and drops it at zero. No events are raised
        /// and nothing is saved.
        /// </summary>
        public void DeleteItemFromStorage(BaseItem item)
        {
            if (!IsContainItem(item))
                return;
            int itemId = item.ItemId;

            for (int i = 0; i < _storage.Count; i++)
            {
                if (_storage[i].ItemId == itemId)
                {
                    _storage[i].ItemValue--;
                    if (_storage[i].ItemValue <= 0)
                    {
                        _storage.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// The hero slot receives a copy with ItemValue 1 while storage loses one unit. For
        /// example, a stack of 3 becomes 2 in storage plus one equipped copy. Consumables are
        /// rejected before anything changes.
        /// </summary>
        public void EquipItem(HeroId heroId, int itemId)
        {
            if (!IsContainItem(itemId)) return;

            BaseItem item = GetItem(itemId, true);
            item.ItemValue = 1;

            if (item.Type == ItemType.Consumable)
                return;

            // Creates the hero's slot dictionary on first equip so GetFreeSlot can index it.
            if (!_heroInventory.TryGetValue(heroId, out var dict))
            {
                dict = new Dictionary<int, BaseItem>();
                _heroInventory[heroId] = dict;
            }

            // Six slots per hero. When full, storage is untouched and a toast is shown, but the
            // save below still runs.
            if (dict.Count < 6)
            {
                int slotId = GetFreeSlot(heroId);
                ChangeItemValue(item.ItemId, -1);
                _heroInventory[heroId][slotId] = item;
                _eventDispatcher.Dispatch(new EquipItemEvent(item.GetCopy(), null, slotId));
                AnalyticsManager.LogEquipItemsEvent(heroId.ToString(), itemId);
            }
            else
            {
                Debug.LogError("Full Item Slot");
                _eventDispatcher.Dispatch(new ShowToastEvent("Hero slots are full"));
            }

            Singleton<DatabaseManager>.Instance.ItemDatabaseManager.SaveDataFile();
        }

        /// <summary>
        /// Returns the lowest slot index from 0 to 5 with no item, or -1 when all six are taken.
        /// </summary>
        private int GetFreeSlot(HeroId heroId)
        {
            const int max = 6;

            var inv = _heroInventory[heroId];
            if (inv is null)
                return 0;

            for (int i = 0; i < max; i++)
            {
                if (!inv.TryGetValue(i, out _))
                    return i;
            }

            return -1;
        }

        /// <summary>
        /// When storage has no stack of this id, a fresh database instance is built as the returned
        /// item. Otherwise the live storage entry is used, so setting IsEquiped affects storage.
        /// </summary>
        public void UnequipItem(int slotId, HeroId heroId, int itemId)
        {
            BaseItem item;


            if (!IsContainItem(itemId))
            {
                item = itemDatabaseManager.GetItemById(itemId);
                item.IsEquiped = false;
                item.ItemValue = 1;
            }
            else
            {
                item = GetItem(itemId);
            }

            if (item.Type == ItemType.Consumable)
                return;

            // The slot is freed only when storage has room for one more unit. Otherwise the hero
            // keeps the item, IsInventoryFull shows its popup, and the save still runs.
            if (!IsInventoryFull(1))
            {
                item.IsEquiped = false;

                if (!IsContainItem(item))
                    AddItem(item.ItemId, 1);
                else
                    ChangeItemValue(item.ItemId, 1);

                _heroInventory[heroId].Remove(slotId);
                _eventDispatcher.Dispatch(new ItemUnequipedEvent(item.GetCopy(), heroId, slotId));
            }

            Singleton<DatabaseManager>.Instance.ItemDatabaseManager.SaveDataFile();
        }

        /// <summary>
        /// Only consumables present in storage are used, one unit per call. The event carries the
        /// caller's object, not a copy.
        /// </summary>
        public void ConsumeItem(BaseItem item)
        {
            if (!IsContainItem(item) || item.Type != ItemType.Consumable) return;
            ChangeItemValue(item.ItemId, -1);
            _eventDispatcher.Dispatch(new ConsumeItemEvent(item));
        }

        private bool IsContainItem(BaseItem item)
        {
            int itemId = item.ItemId;
            return IsContainItem(itemId);
        }

        private bool IsContainItem(int itemId)
        {
            for (int i = 0; i < _storage.Count; i++)
            {
                if (itemId == _storage[i].ItemId)
                {
                    return true;
                }
            }

            return false;
        }
        
        /// <summary>
        /// Only works on fragment items. Gold cost is CraftCost × count and fragments removed are
        /// count × CraftValue. For example, CraftCost 100, CraftValue 10 and count 3 cost 300 Gold,
        /// take 30 fragments and add 3 of ItemCraftedId. It does nothing when gold is short.
        /// </summary>
        public void CraftItem(int itemId, int numberOfItemWillBeCreafted)
        {
            if (IsContainItem(itemId))
            {
                FragmentItem item = GetItem(itemId) as FragmentItem;
                if (item != null)
                {
                    int craftCostValue = item.CraftCost * numberOfItemWillBeCreafted;
                    if (Singleton<PlayerManager>.Instance.IsValueVaild(PlayerResourceType.Gold, craftCostValue, true))
                    {
                        Singleton<PlayerManager>.Instance.ConsumeResourceValue(PlayerResourceType.Gold, -1 * craftCostValue);
                        ChangeItemValue(itemId, -numberOfItemWillBeCreafted * item.CraftValue);
                        AddItem(item.ItemCraftedId, numberOfItemWillBeCreafted);
                    }
                }
                else
                {
                }
            }
        }

        /// <summary>
        /// Item and hero receipts get the same check: the CraftCostList must be affordable once,
        /// and every material must be held in the required amount. Any other receipt type returns
        /// false. An empty material list passes if the costs are affordable.
        /// </summary>
        public bool IsReceiptVail(Receipt receipt)
        {
            if (receipt is ItemReceipt)
            {
                ItemReceipt itemReceipt = (ItemReceipt)receipt;

                if (_playerManager.IsValueVaild(receipt.CraftCostList, 1, false))
                {
                    List<ItemMaterial> materialList = itemReceipt.MaterialList;
                    foreach (var material in materialList)
                    {
                        if (!IsItemValueVaild(material.MaterialId, material.MaterialValue))
                            return false;
                    }

                    return true;
                }

                return false;
            }

            if (receipt is HeroReceipt)
            {
                HeroReceipt itemReceipt = (HeroReceipt)receipt;

                if (_playerManager.IsValueVaild(receipt.CraftCostList, 1, false))
                {
                    List<ItemMaterial> materialList = itemReceipt.MaterialList;
                    foreach (var material in materialList)
                    {
                        if (!IsItemValueVaild(material.MaterialId, material.MaterialValue))
                            return false;
                    }

                    return true;
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// True when every material is available. An empty list returns true.
        /// </summary>
        public bool IsMaterialVail(List<ItemMaterial> materialList)
        {
            foreach (var material in materialList)
            {
                if (!IsItemValueVaild(material.MaterialId, material.MaterialValue))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Every requirement is checked before anything is consumed, so a failed check leaves
        /// balances and storage unchanged. A missing material returns silently without an event or
        /// a save.
        /// </summary>
        public void CraftItem(ItemReceipt itemReceipt)
        {
            int craftCostValue = itemReceipt.CraftCost;
            if (_playerManager.IsValueVaild(itemReceipt.CraftCostList, 1, false))
            {
                List<ItemMaterial> materialList = itemReceipt.MaterialList;

                foreach (var material in materialList)
                {
                    if (!IsItemValueVaild(material.MaterialId, material.MaterialValue))
                        return;
                }

                // Charges the receipt costs, then removes materials with item events suppressed.
                // The crafted item is added afterwards, so the completion event's GetItem finds it
                // in storage.
                _playerManager.ConsumeResourceValue(itemReceipt.CraftCostList, -1);
                foreach (var material in materialList)
                {
                    if (IsPlayerResource(material.MaterialId))
                        _playerManager.ConsumeResourceValue(GetPlayerResourceType(material.MaterialId), -material.MaterialValue);
                    else ChangeItemValue(material.MaterialId, -material.MaterialValue,false);
                }
                AddItem(itemReceipt.ItemId, 1);
                _eventDispatcher.Dispatch(new RefreshInventoryEvent());
                
                // The event carries the live storage instance rather than a copy.
                ItemCraftCompleteEvent @event = new ItemCraftCompleteEvent(GetItem(itemReceipt.ItemId));
                MessageBroker.Default.Publish(@event);
                _eventDispatcher.Dispatch(@event);
                _eventDispatcher.Dispatch(new ReportQuestDataEvent(EQuestType.CraftItem, 1));
                Singleton<DatabaseManager>.Instance.ItemDatabaseManager.SaveDataFile();
            }
            else
            {
                // Reports the current Gold balance against the receipt's CraftCost as the required
                // amount.
                _eventDispatcher.Dispatch(new OutOfPlayerResourceValueEvent(PlayerResourceType.Gold, _playerManager.GetValue(PlayerResourceType.Gold), craftCostValue));
            }
        }

        /// <summary>
        /// Resource IDs are checked against PlayerManager balances. Other ids must be in storage
        /// with a count of at least value; for example, holding 4 and needing 5 returns false.
        /// </summary>
        public bool IsItemValueVaild(int itemId, int value)
        {
            if (IsPlayerResource(itemId))
                return Singleton<PlayerManager>.Instance.IsValueVaild(GetPlayerResourceType(itemId), value, false);
            if (!IsContainItem(itemId))
                return false;

            BaseItem item = GetItem(itemId);

            return item.ItemValue >= value;
        }

        /// <summary>
        /// Covers 190–199, one short of the 190–200 range AddItem and IsItem use, so 200 is not
        /// treated as a resource here.
        /// </summary>
        public bool IsPlayerResource(int itemId)
        {
            return itemId >= 190 && itemId <= 199;
        }

        public PlayerResourceType GetPlayerResourceType(int itemId)
        {
            switch (itemId)
            {
                case 191:
                    return PlayerResourceType.ArenaMedal;
                case 192:
                    return PlayerResourceType.CTCoin;
                case 195:
                    return PlayerResourceType.Gold;
                case 196:
                    return PlayerResourceType.Gem;
                case 197:
                    return PlayerResourceType.Stamina;
                case 198:
                    return PlayerResourceType.Power;
            }

            // IDs without a mapping return None.
            return PlayerResourceType.None;
        }

        /// <summary>
        /// Credits Gold of ItemValue × SellPrice per entry, for example 4 units at a SellPrice of
        /// 25 give 100 Gold. It then removes that many units silently. One refresh event and one
        /// save follow the whole batch.
        /// </summary>
        public void SellItems(List<BaseItem> items)
        {
            for (int i = 0; i < items.Count; i++)
            {
                BaseItem item = items[i];
                Singleton<PlayerManager>.Instance.ConsumeResourceValue(PlayerResourceType.Gold, item.ItemValue * item.SellPrice);
                ChangeItemValue(item.ItemId, -item.ItemValue, false);
            }
            
            Singleton<EventDispatcher>.Instance.Dispatch(new RefreshInventory());
            Singleton<DatabaseManager>.Instance.ItemDatabaseManager.SaveDataFile();
        }

        /// <summary>
        /// Compares the event id stored with the data against the remote-config value, which falls
        /// back to the configured default. Event items are purged only when a previous id exists,
        /// the remote id differs and it is not the default. When no id was stored, nothing is
        /// written.
        /// </summary>
        void CheckEventId()
        {
            string previousId = itemDatabaseManager.EventId;
            string currenId = RemoteSettings.GetString(Singleton<GameConfigManager>.Instance.Config.EVENT_ID, Singleton<GameConfigManager>.Instance.Config.DEFAULT_EVENT_ID);

            if (!string.IsNullOrEmpty(previousId))
            {
                if (currenId != previousId && currenId != Singleton<GameConfigManager>.Instance.Config.DEFAULT_EVENT_ID)
                {
                    // Iterates a snapshot because ChangeItemValue removes entries from _storage
                    // while the loop runs.
                    foreach (var item in _storage.ToList())
                    {
                        if(item.Type == ItemType.EventItem || item.Type == ItemType.EventProps)
                        {
                            ChangeItemValue(item.ItemId, -item.ItemValue, false);
                        }
                    }
                    itemDatabaseManager.EventId = currenId;
                }
            }
        }

        /// <summary>
        /// Flag i selects star i + 1, so {false, true, true} gathers stars 2 and 3. Non-items,
        /// event items, event props and hero fragments are always skipped, and exp items are
        /// skipped unless included. Returned entries are live storage instances.
        /// </summary>
        public List<BaseItem> GetListItemByStar(bool[] starList, bool isIncludeExpItem = false)
        {
            List<BaseItem> itemList = new List<BaseItem>();
            for (int i = 0; i < starList.Length; i++)
            {
                if (starList[i])
                {
                    List<BaseItem> items = _storage.FindAll(item =>
                    {
                        if (item.ItemStar == i + 1 && IsItem(item.ItemId) && item.Type != ItemType.EventItem && item.Type != ItemType.EventProps &&
                            item.Type != ItemType.HeroFragmentItem)
                        {
                            if (!isIncludeExpItem && IsExpItem(item.ItemId))
                                return false;
                            
                            return true;
                        }

                        return false;
                    });
                    itemList.AddRange(items);
                }
            }

            return itemList;
        }

        /// <summary>
        /// Uses the same star mapping but filters only by IsItem and the exp flag. Each selected
        /// entry's full stack is then sold through SellItems.
        /// </summary>
        public void SellItem(bool[] toggleState, bool isSellExp = false)
        {
            List<BaseItem> itemList = new List<BaseItem>();
            for (int i = 0; i < toggleState.Length; i++)
            {
                if (toggleState[i])
                {
                    List<BaseItem> items = _storage.FindAll(item =>
                    {
                        if (item.ItemStar == i + 1 && IsItem(item.ItemId))
                        {
                            if (!isSellExp && IsExpItem(item.ItemId))
                                return false;

                            return true;
                        }

                        return false;
                    });
                    itemList.AddRange(items);
                }
            }

            SellItems(itemList);
        }

        /// <summary>
        /// Slot keys are list positions 0 to n-1, and each item is fetched from the database.
        /// </summary>
        public void SetItemsForHero(HeroId id, List<int> items)
        {
            Dictionary<int, BaseItem> dict = new Dictionary<int, BaseItem>();

            for (int j = 0; j < items.Count; j++)
            {
                dict.Add(j, itemDatabaseManager.GetItemById(items[j]));
            }

            if (!_heroInventory.ContainsKey(id))
            {
                _heroInventory.Add(id, dict);
            }
            else
            {
                // Old equipment is returned to storage before being replaced, so it is not lost.
                // If storage cannot hold it, RemoveAllHeroItems leaves the old entries in place,
                // and the hero keeps them.
                RemoveAllHeroItems(id);
                // Only an emptied hero dictionary is replaced, so a refused return keeps the old
                // slots.
                if (_heroInventory[id].Count == 0)
                {
                    _heroInventory[id] = dict;
                }
            }

            itemDatabaseManager.SaveDataFile();
        }

        /// <summary>
        /// The hero must already have an entry, because the indexer throws otherwise. The return is
        /// all-or-nothing: if storage cannot take every equipped item, nothing moves. The save runs
        /// in every case.
        /// </summary>
        public void RemoveAllHeroItems(HeroId heroId)
        {
            if ( HeroInventory != null)
            {
                var dict = HeroInventory[heroId];
                if (dict != null)
                {
                    List<BaseItem> items = dict.Values.ToList();
                    if (!IsInventoryFull(items.Count))
                    {
                        for (int i = 0; i < items.Count; i++)
                        {
                            // Resets each slot item to a single unit so AddItemList adds exactly
                            // one per item.
                            items[i].ItemValue = 1;
                        }

                        AddItemList(items);
                        HeroInventory[heroId] = new Dictionary<int, BaseItem>();
                        _eventDispatcher.Dispatch(new RefreshHeroInventory());
                        _eventDispatcher.Dispatch(new RefreshInventory());
                    }
                }
            }

            Singleton<DatabaseManager>.Instance.ItemDatabaseManager.SaveDataFile();
        }

        /// <summary>
        /// For None this returns the _storage list object itself, so changes to it affect storage.
        /// Other types return the result of Utilities.DeepClone on the filtered list.
        /// </summary>
        public List<BaseItem> GetItemListByType(ItemType itemType)
        {
            if (itemType == ItemType.None)
            {
                return _storage;
            }

            List<BaseItem> expItemList = _storage.FindAll(item => { return item.Type == itemType; });
            return (List<BaseItem>)Utilities.DeepClone(expItemList);
        }

        /// <summary>
        /// Exp items come first, then normal items, each sorted by star from highest to lowest
        /// (stars 1, 3, 2 become 3, 2, 1). Event items follow in storage order.
        /// </summary>
        public List<BaseItem> SortItemByStar()
        {
            List<BaseItem> expItemList = (List<BaseItem>)Utilities.DeepClone(GetItemListByType(ItemType.HeroExpItem));
            List<BaseItem> material = (List<BaseItem>)Utilities.DeepClone(GetItemListByType(ItemType.NormalItem));
            List<BaseItem> events = (List<BaseItem>)Utilities.DeepClone(GetItemListByType(ItemType.EventItem));
            expItemList.Sort((item, baseItem) => baseItem.ItemStar.CompareTo(item.ItemStar));
            material.Sort((item, baseItem) => baseItem.ItemStar.CompareTo(item.ItemStar));

            expItemList.AddRange(material);
            expItemList.AddRange(events);
            return expItemList;
        }

        /// <summary>
        /// Normal items with a positive itemStar are filtered to that star. Normal items without
        /// one are returned unsorted. Every other type is sorted by star from highest to lowest.
        /// </summary>
        public List<BaseItem> GetItemList(ItemType type, int itemStar = -1)
        {
            List<BaseItem> expItemList;
            if (type != ItemType.None)
            {
                expItemList = (List<BaseItem>)Utilities.DeepClone(GetItemListByType(type));
            }
            else
            {
                expItemList = (List<BaseItem>)Utilities.DeepClone(Storage);
            }

            if (type == ItemType.NormalItem)
            {
                if (itemStar > 0)
                {
                    List<BaseItem> filterList = expItemList.FindAll(item => item.ItemStar == itemStar);
                    filterList.Sort((item, baseItem) => baseItem.ItemStar.CompareTo(item.ItemStar));
                    return filterList;
                }
                else
                {
                    return expItemList;
                }
            }

            expItemList.Sort((item, baseItem) => baseItem.ItemStar.CompareTo(item.ItemStar));
            return expItemList;
        }

        /// <summary>
        /// Counts stack sizes, not entries, and skips hero fragments, ClearFloorTower and
        /// EventProps. With 100 slots and 95 used, adding 5 reaches exactly 100 and is not full,
        /// while adding 6 is.
        /// </summary>
        public bool IsInventoryFull(int value, bool fireEvent = true)
        {
            int maxSlot = _playerManager.GetValue(PlayerResourceType.InventorySlot);
            List<BaseItem> inventoryItems = Storage;
            int currentItemsInStorage = 0;
            
            for (int i = 0; i < inventoryItems.Count; i++)
            {
                BaseItem item = inventoryItems[i];
                if (item.Type == ItemType.HeroFragmentItem ||  item.Type ==  ItemType.ClearFloorTower || item.Type == ItemType.EventProps) continue;
                currentItemsInStorage+=(item.ItemValue);    
            }
            
            bool isFull =  currentItemsInStorage + value > maxSlot;
                
            // Below the configured cap the player is offered an expansion; at the cap a message
            // popup goes out on both buses. This happens only when fireEvent is true.
            if (isFull)
            {
                // if player slot value can increase -> request to open popup expand slot.
                if (maxSlot < Singleton<GameConfigManager>.Instance.GetValue().INVENTORY_MAX_SLOT)
                {
                    if(fireEvent)
                    _eventDispatcher.Dispatch(new OpenPopupExpandSlotEvent());
                }
                // player max slot value -> show message popup.
                else
                {
                    if (fireEvent)
                    {
                        _eventDispatcher.Dispatch(new OpenMessagePopupEvent(GameSettingManager.GetString("TextInventoryFull")));
                        MessageBroker.Default.Publish( new OpenMessagePopupEvent(GameSettingManager.GetString("TextInventoryFull")));
                    }
                    
                }
            }

            return isFull;
        }

        /// <summary>
        /// Ids that IsItem rejects never count toward capacity. For the rest, the popups fire as in
        /// the overload above.
        /// </summary>
        public bool IsInventoryFull(int id, int value)
        {
            if (IsItem(id))
            {
                return IsInventoryFull(value);
            }

            return false;
        }
        
        /// <summary>
        /// Exposed in the Unity context menu, and it simply forwards to the item database manager.
        /// </summary>
        [ContextMenu("CreateItemVisual")]
        public void CreateItemVisual()
        {
            itemDatabaseManager.CreateItemVisual();
        }
    }
}
