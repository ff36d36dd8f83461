using System;
using System.Collections.Generic;
using Hero.Data;

namespace Hero.Models
{
    /// <summary>
    /// A hero: which one, its name, stars, level, exp and the levels of its four skills (0 is the first).
    /// </summary>
    [Serializable]
    public class BaseHero
    {
        public HeroId HeroId;
        public string HeroName;
        public int HeroStar;
        public int HeroLevel;
        public int HeroExp;
        public List<int> SkillLevels = new List<int> { 0, 0, 0, 0 };

        public BaseHero GetCopy()
        {
            var copy = (BaseHero)MemberwiseClone();
            copy.SkillLevels = new List<int>(SkillLevels);
            return copy;
        }
    }
}
