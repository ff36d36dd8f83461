using System;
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
}
