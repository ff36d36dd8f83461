/*
 * Handles crafting. CheckCraftableItem counts the item recipes the inventory can make now and
 * publishes that count to the Craft notification. SummonHero runs three checks in order: the hero
 * is not already owned, the player has the resources, and the materials are in the inventory. Only
 * when all three pass does it spend resources and materials, save the item data, add the hero and
 * report one hero unlock to the quests.
 */
using Common.Utilities;
using CraftSystem.Models;
using Database;
using GameEvent;
using GameEvent.Events.Notification;
using GameEvent.Events.Popup;
using Hero.Manager;
using Managers.Inventory;
using PlayerData;
using QuestSystem;
using Scene_Main_Menu.Special_Shop.Data;
using System.Linq;
using UniRx;

namespace CraftSystem.Manager
{
    /// <summary>
    /// Crafting: tells the craft button how many recipes the player can make now, and summons heroes.
    /// </summary>
    public class CraftSystemManager : Singleton<CraftSystemManager>
    {
        public void CheckCraftableItem()
        {
            var inventory = Singleton<InventoryManager>.Instance;
            var receipts = Singleton<DatabaseManager>.Instance.CraftSystemDbManager.ItemReceipts.Values;
            // Each recipe counts once, however many times its materials could cover it.
            int craftable = receipts.Count(receipt => inventory.IsReceiptVail(receipt));
            MessageBroker.Default.Publish(new OnSetNotificationValueEvent(NotiCategory.Craft, craftable));
        }
    
        /// <summary>
        /// Spends the recipe's cost and materials and adds its hero; a recipe the player cannot pay changes
        /// nothing and the shortage is reported.
        /// </summary>
        public void SummonHero(HeroReceipt receipt)
        {
            var inventory = Singleton<InventoryManager>.Instance;
            var heroes = Singleton<HeroManager>.Instance;
            // An owned hero returns here with nothing spent and no message from this method.
            if (heroes.IsContainHero(receipt.heroCraftId))
            {
                return;
            }
            // The resource check comes before the material check. If it fails, this method returns
            // without its own popup.
            if (!Singleton<PlayerManager>.Instance.IsValueVaild(receipt.CraftCostList, 1, true))
            {
                return;
            }
            if (!inventory.IsMaterialVail(receipt.MaterialList))
            {
                Singleton<EventDispatcher>.Instance.Dispatch(new OpenMessagePopupEvent(GameSettingManager.GetString("NotEnoughMaterial")));
                return;
            }
            // Spending starts only after all checks pass, so a failed summon spends nothing.
            Singleton<PlayerManager>.Instance.ConsumeResourceValue(receipt.CraftCostList, -1);
            // Each material becomes an item entry: MaterialId is the item id and MaterialValue the
            // count removed.
            inventory.ConsumeItems(receipt.MaterialList.Select(material => new ItemIdWithvalue { ItemId = material.MaterialId, ItemValue = material.MaterialValue }).ToList());
            // The item data is saved after the materials are removed and before the hero is added.
            Singleton<DatabaseManager>.Instance.ItemDatabaseManager.SaveDataFile();
            heroes.AddHero(Singleton<DatabaseManager>.Instance.HeroDatabaseManager.GetHero(receipt.heroCraftId));
            // Each successful summon counts as one hero unlock for the quests.
            Singleton<EventDispatcher>.Instance.Dispatch(new ReportQuestDataEvent(EQuestType.UnlockHero, 1));
        }
    }
}
