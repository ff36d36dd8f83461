using System;
using System.Collections.Generic;
using System.Linq;
using GameEvent.Events;
using Hero.Data;

namespace CraftSystem.Models
{
    /// <summary>
    /// What a recipe costs in player resources.
    /// </summary>
    [Serializable]
    public class Receipt
    {
        public List<PlayerResourceWithValue> CraftCostList = new List<PlayerResourceWithValue>();
    }

    /// <summary>
    /// An item recipe: the materials and the gold that make one item.
    /// </summary>
    [Serializable]
    public class ItemReceipt : Receipt
    {
        public int ItemId;
        public int CraftCost;
        public List<ItemMaterial> MaterialList = new List<ItemMaterial>();
    }

    /// <summary>
    /// A hero recipe: the hero fragments and the money that summon a hero.
    /// </summary>
    [Serializable]
    public class HeroReceipt : Receipt
    {
        public HeroId heroCraftId;
        public PlayerResourceType craftMoneyType;
        public int CraftCost;
        public int FragmentId;
        public List<ItemMaterial> MaterialList = new List<ItemMaterial>();

        /// <summary>
        /// The item id of this hero's own fragment.
        /// </summary>
        public int GetFragmentId()
        {
            return FragmentId;
        }

        /// <summary>
        /// How many hero fragments (item 6011 and the heroes' own, 6000 to 7000) the recipe takes.
        /// </summary>
        public int GetFragmentNeeded()
        {
            return MaterialList.FindAll(material => material.MaterialId >= 6000 && material.MaterialId <= 7000).Sum(material => material.MaterialValue);
        }
    }

    [Serializable]
    public class ItemMaterial
    {
        public int MaterialId;
        public int MaterialValue;
    }
}
