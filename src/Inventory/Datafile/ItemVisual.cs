using System;
using UnityEngine;

namespace Inventory.Datafile
{
    /// <summary>
    /// The icon of one item.
    /// </summary>
    [Serializable]
    public class ItemVisual
    {
        public int ItemId;
        public Sprite Icon;
    }

    /// <summary>
    /// The icon of one arena buff item.
    /// </summary>
    [Serializable]
    public class IconBuffVisual
    {
        public int ItemId;
        public Sprite Icon;
    }

    /// <summary>
    /// Reader of the item tables; the catalogue now comes from the Item Visuals asset.
    /// </summary>
    public class ItemDataReader
    {
    }
}
