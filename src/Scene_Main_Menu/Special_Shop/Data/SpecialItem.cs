using System;
using System.Collections.Generic;
using System.Linq;
using Common.Utilities;
using Database;
using Managers.Inventory;
using UnityEngine;

namespace Scene_Main_Menu.Special_Shop.Data
{
    /// <summary>
    /// A special pack of the store: its items, how often it can be bought (negative: no limit) and its discount.
    /// </summary>
    [Serializable]
    public class SpecialItem : IShopItem
    {
        public SpecialPackage packId;
        public string packname;
        public Sprite packIcon;
        public int maxBuyCount;
        public int SaleValue;
        public List<ItemIdWithvalue> itemList;

        /// <summary>
        /// The storage room the pack's items take (resources and hero fragments take none).
        /// </summary>
        public int SpaceInInventory()
        {
            var inventory = Singleton<InventoryManager>.Instance;
            return itemList.Where(item => inventory.IsItem(item.ItemId)).Sum(item => item.ItemValue);
        }

        /// <summary>
        /// The pack is bought: its items go to the player (the pack's popup counts the buy).
        /// </summary>
        public void OnPurchaseCompleted()
        {
            Singleton<InventoryManager>.Instance.AddItemList(itemList, true);
            Singleton<DatabaseManager>.Instance.PlayerDatabaseManager.SaveData();
        }
    }
}
