using System;
using CongThanhChien.TowerSystem.Models;

namespace Gameplay
{
    public enum GameMode
    {
        ARAM_Campaign,
        DarkTower
    }

    public enum GameplayBackground
    {
        Cave,
        Vocano
    }

    /// <summary>
    /// An item and its count that a won battle gives.
    /// </summary>
    [Serializable]
    public class RewardAndGiftStruct
    {
        public int rewardID;
        public int rewardValue;
    }

    /// <summary>
    /// The stats a unit of the battle starts with.
    /// </summary>
    [Serializable]
    public class CharacterBaseStats
    {
        public int Health;
        public int Damage;
        public int Armor;
        public float AttackSpeed;
    }

    /// <summary>
    /// A side's nexus: its tower, stats and level.
    /// </summary>
    [Serializable]
    public class NexusData
    {
        public CTTowerModel Nexus;
        public CharacterBaseStats BaseStats = new CharacterBaseStats();
        public int NexusLevel;
    }
}
