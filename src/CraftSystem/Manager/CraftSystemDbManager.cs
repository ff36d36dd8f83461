using System.Collections.Generic;
using System.Linq;
using Common.Utilities;
using CraftSystem.Models;
using Database;
using Hero.Data;
using UnityEngine;

namespace CraftSystem.Manager
{
    /// <summary>
    /// The recipes of the game: items by the item they make, heroes by the hero they summon.
    /// </summary>
    public class CraftSystemDbManager
    {
        public Dictionary<int, ItemReceipt> ItemReceipts { get; }

        public Dictionary<HeroId, HeroReceipt> HeroReceipts { get; }

        /// <summary>
        /// The item recipes by the star of the item they make (1 to 6), after PrepareItemreceiptByStar.
        /// </summary>
        public Dictionary<int, List<ItemReceipt>> ReceiptFilterByStar { get; } = new Dictionary<int, List<ItemReceipt>>();

        public CraftSystemDbManager()
        {
            var database = Resources.Load<ReceiptDatabase>("Data/Craft/Receipt Data");
            ItemReceipts = database.ItemReceipts.ToDictionary(receipt => receipt.ItemId, receipt => receipt);
            HeroReceipts = database.HeroReceipts.ToDictionary(receipt => receipt.heroCraftId, receipt => receipt);
        }

        public void PrepareItemreceiptByStar()
        {
            var items = Singleton<DatabaseManager>.Instance.ItemDatabaseManager;
            ReceiptFilterByStar.Clear();
            for (int star = 1; star <= 6; star++)
            {
                ReceiptFilterByStar[star] = ItemReceipts.Values.Where(receipt => items.GetStar(receipt.ItemId) == star).ToList();
            }
        }
    }
}
