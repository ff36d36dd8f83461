using System;
using System.Collections.Generic;
using CreepSystem.Models;
using Hero.Data;
using Inventory.Models;

namespace Inventory.Datafile
{
    /// <summary>
    /// The saved inventory: the stored stacks, each hero's six equipment slots and the event the event items
    /// belong to.
    /// </summary>
    [Serializable]
    public class InventoryPlayerData : SaveableClass
    {
        public string eventId;
        public List<SerializableItem> StoreageItem = new List<SerializableItem>();
        public Dictionary<HeroId, Dictionary<int, SerializableItem>> HerosInventory = new Dictionary<HeroId, Dictionary<int, SerializableItem>>();
    }
}
