using System;
using System.Collections.Generic;
using Hero.Data;
using Inventory.Models;

namespace Hero.Models
{
    /// <summary>
    /// A hero: which one, its name, stars, level, exp and the levels of its four skills (0 is the first).
    /// </summary>
    [Serializable]
    public class BaseHero : IComparable<BaseHero>
    {
        public HeroId HeroId;
        public string HeroName;
        public int HeroStar;
        public int HeroLevel;
        public int HeroExp;
        public List<int> SkillLevels = new List<int> { 0, 0, 0, 0 };
        [NonSerialized] public List<BaseItem> HeroItems;

        public BaseHero GetCopy()
        {
            var copy = (BaseHero)MemberwiseClone();
            copy.SkillLevels = new List<int>(SkillLevels);
            return copy;
        }

        /// <summary>
        /// The stronger hero first: more stars, then a higher level, then the hero's order in the game.
        /// </summary>
        public int CompareTo(BaseHero other)
        {
            if (HeroStar != other.HeroStar)
            {
                return other.HeroStar.CompareTo(HeroStar);
            }
            return HeroLevel != other.HeroLevel ? other.HeroLevel.CompareTo(HeroLevel) : HeroId.CompareTo(other.HeroId);
        }
    }
}
