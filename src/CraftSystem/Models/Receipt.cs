using System;
using System.Collections.Generic;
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
    /// A hero recipe: the hero fragments that summon a hero.
    /// </summary>
    [Serializable]
    public class HeroReceipt : Receipt
    {
        public HeroId heroCraftId;
        public List<ItemMaterial> MaterialList = new List<ItemMaterial>();
    }

    [Serializable]
    public class ItemMaterial
    {
        public int MaterialId;
        public int MaterialValue;
    }
}
