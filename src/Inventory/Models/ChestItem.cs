/*
 * Chest item whose constructor sets Type to ChestItem and which stores whether the chest gives a
 * random item and a summon id. Both backing fields are private without SerializeField, so Unity
 * serialization does not store them.
 */
using Hero.Data;
using System;
using UnityEngine;

namespace Inventory.Models
{
    [System.Serializable]
    public class ChestItem : BaseItem
    {
        bool randomItem;
        int itemSummonId;

        public ChestItem()
        {
            Type = ItemType.ChestItem;
        }

        public bool RandomItem
        {
            get
            {
                return randomItem;
            }

            set
            {
                randomItem = value;
            }
        }

        public int ItemSummonId
        {
            get
            {
                return itemSummonId;
            }

            set
            {
                itemSummonId = value;
            }
        }
    }
}
