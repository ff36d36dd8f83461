/*
 * Builds an in-memory catalogue of every game item from a Unity Resources asset, then turns the
 * player's saved inventory into live item objects. The saved inventory is a list of id and count
 * pairs plus per-hero slot dictionaries. The constructor loads the save file and merges hero
 * fragment counts. It then builds the catalogue, and only after that maps storage and hero
 * inventories, because both mappings look items up in ListAllItemOfTheGame. SaveDataFile does the
 * reverse: it rebuilds the save data from Storage and HeroInventory and writes it to the same
 * file. The JsonDataFormat setter and ReInitData replace the save data and re-run the mapping
 * without rebuilding the catalogue.
 */
namespace Inventory.LogicManger
{
    using ItemCategoryScripts;
    using Inventory.Models;
    using Datafile;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using UnityEngine;
    using Scene_Main_Menu.Collection_System.Scripts.ItemCollection;
    using Arena_System.Data;
    using Newtonsoft.Json;
    using GameEvent.Events;
    using Common.Utilities;
    using global::Models.Inventory;
    using Hero.Data;
    using GOEEventSystem.Base;

    public class ItemDatabaseManager
    {
        /// <summary>
        /// Relative file name shared by load, save and DeleteData; DeleteData prefixes it with
        /// Application.persistentDataPath.
        /// </summary>
        private static string storageFile = "/inv.dat";
        private ItemDataReader _itemDataReader;
        private ItemVisualCategory _itemVisualDatabase;
        private ItemCollectionDatabase itemCollectionDatabase;
        private List<NormalItem> _listItem = new List<NormalItem>();
        private List<ExpItem> _listExpItems = new List<ExpItem>();
        private List<HeroFragmentItem> _listHerofragItems = new List<HeroFragmentItem>();

        private List<FragmentItem> _listFragmentItems = new List<FragmentItem>();

        /// <summary>
        /// Catalogue keyed by item id, filled once by CreateAllItemCategory. Dictionary.Add throws
        /// on a repeated key, so ids must be unique across buff, event, normal, exp, fragment, hero
        /// fragment and resource items.
        /// </summary>
        public Dictionary<int, BaseItem> ListAllItemOfTheGame = new Dictionary<int, BaseItem>();

        public Dictionary<int, ItemVisual> ItemVisualDic = new Dictionary<int, ItemVisual>();
        public Dictionary<int, ItemVisual> ExpItemVisualDic = new Dictionary<int, ItemVisual>();
        public Dictionary<int, ItemVisual> UpgradeItemVisualDic = new Dictionary<int, ItemVisual>();
        public Dictionary<int, ItemVisual> HeroFragmentVisual = new Dictionary<int, ItemVisual>();
        /// <summary>
        /// Visuals only for catalogue items that have one; ids without an entry make GetItemVisual
        /// return null.
        /// </summary>
        public Dictionary<int, ItemVisual> AllItemVisual = new Dictionary<int, ItemVisual>();


        /// <summary>
        /// Copies of normal items grouped by star 1 to 6; GetItemByStar picks from these lists at
        /// random.
        /// </summary>
        public Dictionary<int, List<BaseItem>> StarItemList = new Dictionary<int, List<BaseItem>>();



        /// <summary>
        /// Live bag contents, rebuilt from save data by MappingStorageItem and written back by
        /// SaveDataFile.
        /// </summary>
        [SerializeField]
        private List<BaseItem> _storage = new List<BaseItem>();

        public List<BaseItem> Storage
        {
            get { return this._storage; }
            set { this._storage = value; }
        }

        /// <summary>
        /// Per hero, a slot key mapped to the item in that slot; rebuilt by MapHeroInventoryItem
        /// and written back by SaveDataFile.
        /// </summary>
        private Dictionary<HeroId, Dictionary<int, BaseItem>> _heroInventory = new Dictionary<HeroId, Dictionary<int, BaseItem>>();

        public Dictionary<HeroId, Dictionary<int, BaseItem>> HeroInventory
        {
            get { return this._heroInventory; }
            set { this._heroInventory = value; }
        }

        public string EventId { get; set; }

        private InventoryPlayerData _inventoryPlayerData = new InventoryPlayerData();

        /// <summary>
        /// The order of steps matters. ConvertHeroFragment runs first so the mapped storage sees
        /// merged counts. CreateAllItemCategory must come before both mapping calls, since they
        /// resolve ids through the catalogue. If loading returns null, an empty InventoryPlayerData
        /// is used.
        /// </summary>
        public ItemDatabaseManager()
        {
            _inventoryPlayerData = FileHelper.LoadPlayerResourceFromFile<InventoryPlayerData>(storageFile);
            if (_inventoryPlayerData == null)
            {
                _inventoryPlayerData = new InventoryPlayerData();
            }
            ConvertHeroFragment();
            CreateAllItemCategory();
            EventId = _inventoryPlayerData.eventId;
            MappingStorageItem();
            MapHeroInventoryItem();
            // Runs only here; it adds keys 1 to 6 with Dictionary.Add, so a second call on the
            // same instance would throw.
            PrepareStarItemList();
        }

        /// <summary>
        /// Re init all of data when user delete save and it come back to game.
        /// </summary>
        public void ReInitData()
        {
            // Keeps the catalogue and resets only the player data. It saves the empty state so the
            // file matches memory, then re-initialises InventoryManager.
            _inventoryPlayerData = new InventoryPlayerData();
            EventId = _inventoryPlayerData.eventId;
            MappingStorageItem();
            MapHeroInventoryItem();
            FileHelper.SaveDataToFile(_inventoryPlayerData, storageFile);
            Common.Utilities.Singleton<Managers.Inventory.InventoryManager>.Instance.Init();
        }

        public List<NormalItem> ListItem
        {
            get { return this._listItem; }
            set { this._listItem = value; }
        }

        public string JsonDataFormat
        {
            get
            {
                // Serializes the raw save data, not Storage, so bag changes appear here only after
                // SaveDataFile has rebuilt _inventoryPlayerData.
                return JsonConvert.SerializeObject(this._inventoryPlayerData);
            }
            set
            {
                // Null or empty input only logs a warning and leaves the current data untouched.
                if (string.IsNullOrEmpty(value))
                {
                    Debug.LogWarning("Inventory json value IsNullOrEmpty");
                    return;
                }
                this._inventoryPlayerData = new InventoryPlayerData();
                this._inventoryPlayerData = JsonConvert.DeserializeObject<InventoryPlayerData>(value);
                // Repeats the constructor's load steps except the catalogue build, then persists
                // the imported data to the local file.
                ConvertHeroFragment();
                EventId = _inventoryPlayerData.eventId;
                MappingStorageItem();
                MapHeroInventoryItem();
                FileHelper.SaveDataToFile(this._inventoryPlayerData, storageFile);
            }
        }

        public ItemCollectionDatabase ItemCollectionDatabase
        {
            get { return this.itemCollectionDatabase; }
        }

        public List<HeroFragmentItem> ListHerofragItems
        {
            get { return this._listHerofragItems; }
            set { this._listHerofragItems = value; }
        }

        public List<ExpItem> ListExpItems
        {
            get { return this._listExpItems; }

            set { this._listExpItems = value; }
        }

        public List<FragmentItem> ListFragmentItems
        {
            get { return this._listFragmentItems; }
            set { this._listFragmentItems = value; }
        }

        public Sprite GetItemBorder(int star)
        {
            // Valid stars 1 to 6 map to sprite index 0 to 5; for example, star 3 reads
            // ItemBorderSprites[2]. Any other star gives null.
            if (star > 0 && star < 7)
            {
                return _itemVisualDatabase.ItemBorderSprites[star - 1];
            }
            return null;
        }

        public Sprite GetFragmentBg(int star)
        {
            if (star > 0 && star < 7)
            {
                return _itemVisualDatabase.ItemFragmentBorderSprites[star - 1];
            }
            return null;
        }

        /// <summary>
        /// Precondition: itemId must name a FragmentItem whose ItemCraftedId is in the catalogue;
        /// otherwise a null dereference throws.
        /// </summary>
        public int GetStarOfFragment(int itemId)
        {
            var frag = (GetItemById(itemId) as FragmentItem);
            return GetItemById(frag.ItemCraftedId).ItemStar;
        }

        /// <summary>
        /// Unknown ids give 0 rather than throwing.
        /// </summary>
        public int GetStar(int itemId)
        {
            var item = GetItemById(itemId);
            if (item != null)
            {
                return item.ItemStar;
            }
            return 0;
        }

        /// <summary>
        /// Sums every saved entry with an id from 6000 to 7000, except 6011, into the 6011 entry,
        /// creating that entry if missing. It then zeroes the summed entries, which stay in the
        /// list. Example: 6001×5, 6002×3 and 6011×2 become 6011×10, with 6001 and 6002 at 0.
        /// Running it again adds 0, and a 6011 entry with value 0 is added even when no fragments
        /// exist.
        /// </summary>
        void ConvertHeroFragment()
        {
            List<SerializableItem> heroFrags = this._inventoryPlayerData.StoreageItem.FindAll(item => item.ItemId >= 6000 && item.ItemId <= 7000 && item.ItemId != 6011);
            int sum = heroFrags.Sum(item => item.ItemValue);
            SerializableItem heroItem = this._inventoryPlayerData.StoreageItem.Find(item => item.ItemId == 6011);

            if (heroItem != null)
            {
                heroItem.ItemValue += sum;
            }
            else
            {
                this._inventoryPlayerData.StoreageItem.Add(new SerializableItem(6011, sum));
            }

            foreach (var frag in this._inventoryPlayerData.StoreageItem)
            {
                var itemId = frag.ItemId;
                if (itemId >= 6000 && itemId <= 7000 && itemId != 6011)
                {
                    frag.ItemValue = 0;
                }
            }
        }

        /// <summary>
        /// Each normal item's ItemStar must be 1 to 6, or the indexer throws KeyNotFoundException.
        /// Copies are stored so later edits do not reach catalogue entries.
        /// </summary>
        void PrepareStarItemList()
        {
            StarItemList.Add(1, new List<BaseItem>());
            StarItemList.Add(2, new List<BaseItem>());
            StarItemList.Add(3, new List<BaseItem>());
            StarItemList.Add(4, new List<BaseItem>());
            StarItemList.Add(5, new List<BaseItem>());
            StarItemList.Add(6, new List<BaseItem>());

            int i = 0;
            BaseItem item;
            while (i < _listItem.Count)
            {
                item = _listItem[i].GetCopy();
                StarItemList[item.ItemStar].Add(item);
                i++;
            }
        }

        /// <summary>
        /// Returns null when no buff item has this type. A buff item with no matching
        /// IconBuffVisuals entry makes Find return null, and reading .Icon then throws.
        /// </summary>
        public Sprite GetIconBuff(BuffType buffType)
        {
            var buffItem = GetItem(buffType);
            if (buffItem != null)
            {
                var iconBuff = _itemVisualDatabase.IconBuffVisuals.Find(visual => visual.ItemId == buffItem.ItemId).Icon;

                return iconBuff;
            }
            return null;
        }

        /// <summary>
        /// The star must be 1 to 6 and its list non-empty. The integer Random.Range excludes its
        /// upper bound, so the index runs from 0 to Count-1. Only the id is returned.
        /// </summary>
        public int GetItemByStar(int star)
        {
            var items = StarItemList[star];
            return items[UnityEngine.Random.Range(0, items.Count)].ItemId;
        }

        void FixFragmentData()
        {
            var items = _inventoryPlayerData.StoreageItem;
            for (int i = 0; i < items.Count; i++)
            {
            }
        }
        /// <summary>
        /// ToDictionary throws if two entries left after Distinct share an ItemId, so every visual
        /// list needs unique ids.
        /// </summary>
        private void CreateAllItemCategory()
        {
            _itemVisualDatabase = Resources.Load("Data/ItemData/Item Visuals") as ItemVisualCategory;
            itemCollectionDatabase = Resources.Load("Data/ItemData/Item Collection Data") as ItemCollectionDatabase;

            List<ItemVisual> itemVisuals = _itemVisualDatabase.ItemVisualList;
            List<ItemVisual> expItems = _itemVisualDatabase.ExpItemVisualList;
            List<ItemVisual> upgradeHeroItems = _itemVisualDatabase.HeroFragmentItemVisualList;

            ItemVisualDic = itemVisuals.Distinct().ToDictionary(x => x.ItemId, x => x);
            ExpItemVisualDic = expItems.Distinct().ToDictionary(x => x.ItemId, x => x);

            UpgradeItemVisualDic = upgradeHeroItems.Distinct().ToDictionary(x => x.ItemId, x => x);
            HeroFragmentVisual = _itemVisualDatabase.HeroFragmentItemVisualList.Distinct().ToDictionary(x => x.ItemId, x => x);

            AllItemVisual = new Dictionary<int, ItemVisual>();

            BaseItem item;

            List<BaseEventItem> eventItems = _itemVisualDatabase.EventItems;
            List<ArenaBuffItem> buffItems = _itemVisualDatabase.ArenaBuffItems;
            // These fields point at the asset's own lists, so the Type, ItemStar and ItemValue
            // writes below change the loaded asset objects in memory.
            _listItem = _itemVisualDatabase.NormalItemList;
            _listExpItems = _itemVisualDatabase.ExpItemList;
            _listFragmentItems = _itemVisualDatabase.FragmentList;
            _listHerofragItems = _itemVisualDatabase.HeroFragmentList;

            buffItems.ForEach(buffItem =>
            {
                if (ItemVisualDic.ContainsKey(buffItem.ItemId))
                {
                    AllItemVisual.Add(buffItem.ItemId, ItemVisualDic[buffItem.ItemId]);
                }

                ListAllItemOfTheGame.Add(buffItem.ItemId, buffItem);
            });

            for (int i = 0; i < eventItems.Count; i++)
            {
                item = eventItems[i];
                if (ItemVisualDic.ContainsKey(item.ItemId))
                {
                    AllItemVisual.Add(item.ItemId, ItemVisualDic[item.ItemId]);
                }
                ListAllItemOfTheGame.Add(item.ItemId, item);
            }

            for (int i = 0; i < _listItem.Count; i++)
            {
                item = _listItem[i];
                if (ItemVisualDic.ContainsKey(item.ItemId))
                {
                    AllItemVisual.Add(item.ItemId, ItemVisualDic[item.ItemId]);
                }
                ListAllItemOfTheGame.Add(item.ItemId, item);
            }

            for (int i = 0; i < _listExpItems.Count; i++)
            {
                item = _listExpItems[i];
                // Overwrites whatever Type the asset holds for exp items.
                item.Type = ItemType.HeroExpItem;
                if (ExpItemVisualDic.ContainsKey(item.ItemId))
                {
                    AllItemVisual.Add(item.ItemId, ExpItemVisualDic[item.ItemId]);
                }
                ListAllItemOfTheGame.Add(item.ItemId, item);
            }

            // Fragments are registered after buff, event, normal and exp items because each
            // fragment's star is read from its crafted item, which must already be in the
            // catalogue or the indexer throws. Fragments get no AllItemVisual entry.
            for (int i = 0; i < _listFragmentItems.Count; i++)
            {
                _listFragmentItems[i].ItemValue = 1;
                int itemId = _listFragmentItems[i].ItemCraftedId;
                item = _listFragmentItems[i];
                item.Type = ItemType.Fragment;
                item.ItemStar = ListAllItemOfTheGame[itemId].ItemStar;
                ListAllItemOfTheGame.Add(item.ItemId, item);
            }

            for (int i = 0; i < _listHerofragItems.Count; i++)
            {
                // Hero fragments are forced to star 1 and a value of 1 regardless of asset data.
                _listHerofragItems[i].ItemValue = 1;
                item = _listHerofragItems[i];
                item.ItemStar = 1;
                item.Type = ItemType.HeroFragmentItem;
                if (HeroFragmentVisual.ContainsKey(item.ItemId))
                {
                    AllItemVisual.Add(item.ItemId, HeroFragmentVisual[item.ItemId]);
                }
                ListAllItemOfTheGame.Add(item.ItemId, item);
            }
            // AddResourceItem runs last and needs ItemVisualDic to hold ids 191, 192 and 195 to
            // 198, or its indexer throws.
            AddResourceItem();
        }
        public Sprite GetHeroFragmentBgSprite()
        {
            return _itemVisualDatabase.HeroFragmentSprite;
        }

        /// <summary>
        /// Find returns null when no hero fragment matches the hero, and reading ItemId then
        /// throws. Ids outside 6000 to 7000 give 0.
        /// </summary>
        public int GetHeroFragmentId(HeroId id)
        {
            int fragId = _listHerofragItems.Find(item => item.HeroId == id).ItemId;
            return fragId >= 6000 && fragId <= 7000 ? fragId : 0;
        }

        /// <summary>
        /// Adds six resource entries built in code rather than from the asset; GetResourceSpr
        /// relies on these same ids.
        /// </summary>
        void AddResourceItem()
        {
            BaseItem baseItem = new ResourceItem();
            baseItem.ItemId = 191;
            baseItem.ItemName = "item191";
            baseItem.ItemDescription = "item191_des";
            baseItem.Type = ItemType.ResourceItem;
            ListAllItemOfTheGame.Add(baseItem.ItemId, baseItem);
            AllItemVisual.Add(baseItem.ItemId, ItemVisualDic[baseItem.ItemId]);

            baseItem = new ResourceItem();
            baseItem.ItemId = 192;
            baseItem.ItemName = "item191";
            baseItem.ItemDescription = "item191_des";
            baseItem.Type = ItemType.ResourceItem;
            ListAllItemOfTheGame.Add(baseItem.ItemId, baseItem);
            AllItemVisual.Add(baseItem.ItemId, ItemVisualDic[baseItem.ItemId]);

            baseItem = new ResourceItem();
            baseItem.ItemId = 195;
            baseItem.ItemName = "Gold Word";
            baseItem.Type = ItemType.ResourceItem;
            ListAllItemOfTheGame.Add(baseItem.ItemId, baseItem);
            AllItemVisual.Add(baseItem.ItemId, ItemVisualDic[baseItem.ItemId]);

            baseItem = new ResourceItem();
            baseItem.ItemId = 196;
            baseItem.ItemName = "Diamond";
            baseItem.Type = ItemType.ResourceItem;
            ListAllItemOfTheGame.Add(baseItem.ItemId, baseItem);
            AllItemVisual.Add(baseItem.ItemId, ItemVisualDic[baseItem.ItemId]);

            baseItem = new ResourceItem();
            baseItem.ItemId = 197;
            baseItem.ItemName = "Stamina";
            baseItem.Type = ItemType.ResourceItem;
            ListAllItemOfTheGame.Add(baseItem.ItemId, baseItem);
            AllItemVisual.Add(baseItem.ItemId, ItemVisualDic[baseItem.ItemId]);

            baseItem = new ResourceItem();
            baseItem.ItemId = 198;
            baseItem.ItemName = "Power";
            baseItem.Type = ItemType.ResourceItem;
            ListAllItemOfTheGame.Add(baseItem.ItemId, baseItem);
            AllItemVisual.Add(baseItem.ItemId, ItemVisualDic[baseItem.ItemId]);
        }

        /// <summary>
        /// GetCopy is a MemberwiseClone, so callers can change ItemValue or IsEquiped on the
        /// result, but reference fields stay shared with the catalogue. Unknown ids give null.
        /// </summary>
        public BaseItem GetItemById(int itemId)
        {
            if (ListAllItemOfTheGame.ContainsKey(itemId))
            {
                return ListAllItemOfTheGame[itemId].GetCopy();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The star is clamped to at least 3 before multiplying. For example, star 2 with SellPrice
        /// 50 gives 150, and star 5 gives 250. Unknown ids give 1000.
        /// </summary>
        public int GetItemPrice(int itemId)
        {
            if (ListAllItemOfTheGame.ContainsKey(itemId))
            {
                var item = ListAllItemOfTheGame[itemId].GetCopy();
                var star = item.ItemStar <= 3 ? 3 : item.ItemStar;

                var price = star * item.SellPrice;
                return price;
            }
            else
            {
                return 1000;
            }
        }

        /// <summary>
        /// Returns the asset's own object, not a copy, or null when no buff item has this type.
        /// </summary>
        public ArenaBuffItem GetItem(BuffType buffType)
        {
            return _itemVisualDatabase.ArenaBuffItems.Find(item => item.BuffType == buffType);
        }

        /// <summary>
        /// A null array gives an empty list; unknown ids add null entries.
        /// </summary>
        public List<BaseItem> GetItemList(int[] itemIdList)
        {
            List<BaseItem> listItems = new List<BaseItem>();
            if (itemIdList != null)
            {
                for (int i = 0; i < itemIdList.Length; i++)
                {
                    listItems.Add(GetItemById(itemIdList[i]));
                }
            }
            return listItems;
        }

        /// <summary>
        /// Unlike GetItemList, a null array throws on .Length; unknown ids also add null entries.
        /// </summary>
        public List<BaseItem> GetListItemById(int[] itemIds)
        {
            List<BaseItem> lst = new List<BaseItem>();
            for (int i = 0; i < itemIds.Length; i++)
            {
                lst.Add(GetItemById(itemIds[i]));
            }
            return lst;
        }

        public ItemVisual GetItemVisual(int itemId)
        {
            if (AllItemVisual.ContainsKey(itemId))
            {
                return AllItemVisual[itemId];
            }
            return null;
        }

        /// <summary>
        /// Each resource type maps to an id registered in AddResourceItem; unlisted types give
        /// null.
        /// </summary>
        public Sprite GetResourceSpr(PlayerResourceType type)
        {
            switch (type)
            {
                case PlayerResourceType.ArenaMedal:
                    return GetItemVisual(191).Icon;
                case PlayerResourceType.CTCoin:
                    return GetItemVisual(192).Icon;
                case PlayerResourceType.Gold:
                    return GetItemVisual(195).Icon;
                case PlayerResourceType.Gem:
                    return GetItemVisual(196).Icon;
                case PlayerResourceType.Stamina:
                    return GetItemVisual(197).Icon;
                case PlayerResourceType.Power:
                    return GetItemVisual(198).Icon;
                default:
                    return null;
            }
        }

        /// <summary>
        /// The indexer throws KeyNotFoundException for unknown ids, unlike GetItemVisual, which
        /// returns null.
        /// </summary>
        public ItemVisual GetUpgradeItemVisual(int itemId)
        {
            return UpgradeItemVisualDic[itemId];
        }

        /// <summary>
        /// Each saved entry becomes a catalogue copy carrying the saved count, with IsEquiped
        /// cleared. Zero-count entries, such as zeroed hero fragments, are still added. A saved id
        /// missing from the catalogue makes GetItemById return null, and the next line throws.
        /// </summary>
        public void MappingStorageItem()
        {
            this._storage = new List<BaseItem>();
            if (this._inventoryPlayerData != null && this._inventoryPlayerData.StoreageItem.Count > 0)
            {
                foreach (var storageItem in this._inventoryPlayerData.StoreageItem)
                {
                    BaseItem item = GetItemById(storageItem.ItemId);
                    item.ItemValue = storageItem.ItemValue;
                    item.IsEquiped = false;
                    this._storage.Add(item);
                }
            }
        }

        /// <summary>
        /// Only the saved ItemId is used, so each slot gets a catalogue copy with the catalogue's
        /// ItemValue, not the saved one. An unknown id throws KeyNotFoundException.
        /// </summary>
        public void MapHeroInventoryItem()
        {
            this._heroInventory = new Dictionary<HeroId, Dictionary<int, BaseItem>>();
            Dictionary<int, BaseItem> _inventoryItems = new Dictionary<int, BaseItem>();
            if (this._inventoryPlayerData != null)
            {
                var heroInventory = this._inventoryPlayerData.HerosInventory;
                if (heroInventory.Count > 0)
                {
                    foreach (var inventoryItem in heroInventory)
                    {
                        _inventoryItems = new Dictionary<int, BaseItem>();
                        foreach (var savedItem in inventoryItem.Value)
                        {
                            _inventoryItems.Add(savedItem.Key, ListAllItemOfTheGame[savedItem.Value.ItemId].GetCopy());
                        }
                        this._heroInventory.Add(inventoryItem.Key, _inventoryItems);
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the save data with a fresh object so removed items do not linger. Each hero
        /// gets a new slot dictionary, and EventId is copied in before writing.
        /// </summary>
        public void SaveDataFile()
        {
            this._inventoryPlayerData = new InventoryPlayerData();
            for (int i = 0; i < this._storage.Count; i++)
            {
                this._inventoryPlayerData.StoreageItem.Add(this._storage[i].GetSerializableItem());
            }

            Dictionary<int, SerializableItem> items = new Dictionary<int, SerializableItem>();
            Dictionary<int, BaseItem> _inventoryItemsToSave = new Dictionary<int, BaseItem>();
            if (this._heroInventory.Count > 0)
            {
                foreach (var inventoryItem in this._heroInventory)
                {
                    items = new Dictionary<int, SerializableItem>();
                    _inventoryItemsToSave = inventoryItem.Value;
                    foreach (var savedItem in _inventoryItemsToSave)
                    {
                        items.Add(savedItem.Key, savedItem.Value.GetSerializableItem());
                    }
                    this._inventoryPlayerData.HerosInventory.Add(inventoryItem.Key, items);
                }
            }
            //Save data event
            this._inventoryPlayerData.eventId = EventId;
            FileHelper.SaveDataToFile(this._inventoryPlayerData, storageFile);
        }

        public void CreateItemVisual()
        {
            _itemVisualDatabase.CreateItemVisual();
        }

        /// <summary>
        /// Static; it removes only the file and leaves in-memory data alone, while ReInitData
        /// resets memory as well.
        /// </summary>
        public static void DeleteData()
        {
            if (File.Exists(Application.persistentDataPath + storageFile))
            {
                File.Delete(Application.persistentDataPath + storageFile);
            }
        }
    }
}
