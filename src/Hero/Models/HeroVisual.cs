using System;
using Hero.Data;
using Spine.Unity;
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
        public GameObject heroPrefabPath;
        public SkeletonDataAsset heroDataAsset;
        public string initSkinName;
        public string startAnimationName;
        public Vector3 Scale = Vector3.one;
    }

    /// <summary>
    /// The icons of one hero's four skills.
    /// </summary>
    [Serializable]
    public class HeroSkillVisual
    {
        public HeroId HeroId;
        public System.Collections.Generic.List<SkillSystem.Data.SkillVisualData> Skills;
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
