using System;
using UnityEngine;

namespace Gameplay
{
    /// <summary>A hit: its damage, its chance and size of a critical, whether it is over time, and the hero and skill
    /// that dealt it.</summary>
    [Serializable]
    public class SSkillDamages
    {
        public float value;
        public float critRate;
        public float critDamage = 1;
        public bool isOverTime;
        [NonSerialized] public HeroStatsManager characterSource;
        [NonSerialized] public HeroSkill skillSource;

        public SSkillDamages GetCopy()
        {
            return (SSkillDamages)MemberwiseClone();
        }

        /// <summary>The health the hit takes through the armour given (at least 1), its value times the multiplier.</summary>
        public int TakenThrough(float armor, float multiplier = 1)
        {
            return Mathf.Max(1, (int)(value * multiplier * 100f / (100f + Mathf.Max(0, armor))));
        }
    }

    /// <summary>A change of one stat by value for duration seconds; a Health buff heals value at once.</summary>
    [Serializable]
    public class SStatEffect
    {
        public ECharacterStat stat;
        public float value;
        public float duration;
    }

    [Serializable]
    public class SBadEffect
    {
        public EffectType effectType = EffectType.Stun;
        public float duration;
    }

    /// <summary>A throw into the air: starting speed up, and the time until the ground.</summary>
    [Serializable]
    public class SKnockEffect
    {
        public float v0;
        public float duration;
    }

    [Serializable]
    public class SPullEffect
    {
        public Vector3 desPosition;
        public float speed;
        public float deltaX;
    }

    [Serializable]
    public class SPushEffect
    {
        public Vector3 pushPoint;
        public float speed;
        public float pushTime;
    }

    [Serializable]
    public class SDarkScreenEffect
    {
        public float duration = 1;
    }

    [Serializable]
    public class SShakeScreenEffect
    {
        public float duration = 0.3f;
        public float strength = 0.3f;
    }

    /// <summary>An item's skill that a hero carries into battle.</summary>
    [Serializable]
    public class SSkillItem
    {
        public string skillName;
        public int skillLevel;
    }
}
