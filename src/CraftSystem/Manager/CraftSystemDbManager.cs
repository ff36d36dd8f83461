using System.Collections.Generic;
using System.Linq;
using CraftSystem.Models;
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

        public CraftSystemDbManager()
        {
            var database = Resources.Load<ReceiptDatabase>("Data/Craft/Receipt Data");
            ItemReceipts = database.ItemReceipts.ToDictionary(receipt => receipt.ItemId, receipt => receipt);
            HeroReceipts = database.HeroReceipts.ToDictionary(receipt => receipt.heroCraftId, receipt => receipt);
        }
    }
}
