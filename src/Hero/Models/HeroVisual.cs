using System;
using Hero.Data;
using UnityEngine;

namespace Hero.Models
{
    /// <summary>
    /// How one hero looks in the menus.
    /// </summary>
    [Serializable]
    public class HeroVisual
    {
        public HeroId HeroId;
        public Sprite HeroIcon;
    }

    /// <summary>
    /// A hero as rewards and previews name it: which hero, its stars and level.
    /// </summary>
    [Serializable]
    public class MinimalHeroData
    {
        public HeroId id;
        public int star;
        public int level;
    }
}
