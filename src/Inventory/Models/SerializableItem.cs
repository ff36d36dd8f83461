/*
 * Keeps an item id and count in two private serialized fields, which Unity's serializer and the
 * properties both read and write.
 */
using System;
using UnityEngine;

namespace Inventory.Models
{
    /// <summary>
    /// What the save keeps of an item: its id and count.
    /// </summary>
    [Serializable]
    public class SerializableItem
    {
        [SerializeField] private int itemId;
        [SerializeField] private int itemValue;

        /// <summary>
        /// Leaves both the id and the count at zero.
        /// </summary>
        public SerializableItem()
        {
        }

        public SerializableItem(int itemId, int itemValue)
        {
            this.itemId = itemId;
            this.itemValue = itemValue;
        }

        public int ItemId
        {
            get => itemId;
            set => itemId = value;
        }

        public int ItemValue
        {
            get => itemValue;
            set => itemValue = value;
        }

        /// <summary>
        /// Returns a new instance with the same id and count, so changing it leaves this one as it
        /// is.
        /// </summary>
        public SerializableItem GetSerializableItem()
        {
            return new SerializableItem(ItemId, ItemValue);
        }
    }
}
