using System;
using System.Collections.Generic;
using UnityEngine;

namespace BossSystem.Data
{
    /// <summary>
    /// The daily bosses with their health, and the world boss's daily attack chances.
    /// </summary>
    [CreateAssetMenu(fileName = "Boss Data", menuName = "Data/Boss Data")]
    public class BossDatabase : ScriptableObject
    {
        public List<BossData> DailyBosses;
        public int WorldBossAttackChance;
    }

    [Serializable]
    public class BossData
    {
        public BossId BossId;
        public int MaxHp;
    }
}
