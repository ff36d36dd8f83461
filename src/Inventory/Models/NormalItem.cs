using System;

namespace Inventory.Models
{
    /// <summary>
    /// Equipment and materials: the items sorted by star.
    /// </summary>
    [Serializable]
    public class NormalItem : BaseItem
    {
        public NormalItem()
        {
            Type = ItemType.NormalItem;
        }
    }

    /// <summary>
    /// A player resource (gold, gem, stamina...) shown as an item.
    /// </summary>
    [Serializable]
    public class ResourceItem : BaseItem
    {
    }
}
