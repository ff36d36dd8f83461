using Common.Utilities;
using Database;
using GameEvent.Events.Notification;
using Managers.Inventory;
using System.Linq;
using UniRx;

namespace CraftSystem.Manager
{
    /// <summary>
    /// Crafting: tells the craft button how many recipes the player can make now.
    /// </summary>
    public class CraftSystemManager : Singleton<CraftSystemManager>
    {
        public void CheckCraftableItem()
        {
            var inventory = Singleton<InventoryManager>.Instance;
            var receipts = Singleton<DatabaseManager>.Instance.CraftSystemDbManager.ItemReceipts.Values;
            int craftable = receipts.Count(receipt => inventory.IsReceiptVail(receipt));
            MessageBroker.Default.Publish(new OnSetNotificationValueEvent(NotiCategory.Craft, craftable));
        }
    }
}
