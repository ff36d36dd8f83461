using System;
using Inventory.Models;

namespace Arena_System.Data
{
    public enum BuffType
    {
        None,
        Attack,
        Defense,
        Health
    }

    /// <summary>
    /// An arena item that gives its buff to the team.
    /// </summary>
    [Serializable]
    public class ArenaBuffItem : BaseItem
    {
        public BuffType BuffType;

        public ArenaBuffItem()
        {
            Type = ItemType.Consumable;
        }
    }
}
