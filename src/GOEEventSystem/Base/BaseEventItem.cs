using System;
using Inventory.Models;

namespace GOEEventSystem.Base
{
    /// <summary>
    /// An item of a limited-time event; it leaves storage when the event changes.
    /// </summary>
    [Serializable]
    public class BaseEventItem : BaseItem
    {
        public BaseEventItem()
        {
            Type = ItemType.EventItem;
        }
    }
}
