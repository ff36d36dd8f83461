using System;

namespace Hero.Config
{
    /// <summary>
    /// The exp a hero needs for a level: it grows with the level and, by a factor, with each star.
    /// </summary>
    [Serializable]
    public class LevelFormula
    {
        public int BaseExp;
        public int ExpPerLevel;
        public float StarFactor;

        public int GetExpForLevel(int star, int level)
        {
            return (int)((BaseExp + ExpPerLevel * (level - 1)) * Math.Pow(StarFactor, star - 1));
        }
    }
}
