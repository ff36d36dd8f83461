using System;
using System.Collections.Generic;
using Hero.Data;

namespace LuckySummon
{
    public enum LuckyBoxType
    {
        FreeBox,
        SilverChest,
        GoldChest
    }

    /// <summary>
    /// One reward of a chest: an item and its count, or (with a negative item id) a hero and its stars.
    /// </summary>
    [Serializable]
    public class LuckySummonItem
    {
        public int ItemId;
        public int Value;
        public HeroId HeroId;
        public int HeroStar;
    }

    /// <summary>
    /// A chest's loot: three tables drawn by their rates, the gem price, how many rewards it gives and the star
    /// that one of them is sure to reach.
    /// </summary>
    [Serializable]
    public class LuckySummonBoxData
    {
        public LuckySummonItemList NormalList;
        public LuckySummonItemList RareList;
        public LuckySummonItemList LegendList;
        public int GemOpenBox;
        public int TotalItemSummon;
        public int StarGuarantee;
    }

    /// <summary>
    /// One loot table: its chance in percent and its rewards.
    /// </summary>
    [Serializable]
    public class LuckySummonItemList
    {
        public int Rate;
        public List<LuckySummonItem> ItemList;
    }
}
