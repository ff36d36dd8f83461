using System;
using Hero.Data;

namespace Hero.Models
{
    /// <summary>
    /// A hero: which one, its name, stars, level and exp.
    /// </summary>
    [Serializable]
    public class BaseHero
    {
        public HeroId HeroId;
        public string HeroName;
        public int HeroStar;
        public int HeroLevel;
        public int HeroExp;

        public BaseHero GetCopy()
        {
            return (BaseHero)MemberwiseClone();
        }
    }
}
