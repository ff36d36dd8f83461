using System;
using System.Collections.Generic;
using Common.Utilities;
using CreepSystem.Models;
using UnityEngine;

namespace BossSystem.Data
{
    /// <summary>
    /// The bosses: today's daily bosses with the damage they have taken, and the world boss's attack chances,
    /// kept in the save folder and renewed by the clock each new day.
    /// </summary>
    public class BossDatabaseManager
    {
        private const string DataFile = "/boss.dat";
        private readonly BossDatabase _database = Resources.Load<BossDatabase>("Data/Boss/Boss Data");

        public BossPlayerData PlayerData { get; private set; }

        public BossDatabaseManager()
        {
            PlayerData = FileHelper.LoadPlayerResourceFromFile<BossPlayerData>(DataFile) ?? new BossPlayerData();
        }

        /// <summary>
        /// On a new day, the daily bosses come back at full health.
        /// </summary>
        public void CheckAndResetDailyBoss()
        {
            if (PlayerData.LastDailyBossReset >= DateTime.Today.Ticks)
            {
                return;
            }
            PlayerData.DailyBosses = _database.DailyBosses.ConvertAll(boss => new BossState { BossId = boss.BossId, Hp = boss.MaxHp });
            PlayerData.LastDailyBossReset = DateTime.Today.Ticks;
            SaveData();
        }

        /// <summary>
        /// On a new day, the world boss's attack chances are full again.
        /// </summary>
        public void CheckWBossAtkChange()
        {
            if (PlayerData.LastWorldBossChanceReset >= DateTime.Today.Ticks)
            {
                return;
            }
            PlayerData.WorldBossAttackChance = _database.WorldBossAttackChance;
            PlayerData.LastWorldBossChanceReset = DateTime.Today.Ticks;
            SaveData();
        }

        public void SaveData()
        {
            FileHelper.SaveDataToFile(PlayerData, DataFile);
        }
    }

    public enum BossId
    {
        None = 0,
        StoneGolem = 1,
        FireDrake = 2,
        FrostGiant = 3
    }

    [Serializable]
    public class BossState
    {
        public BossId BossId;
        public int Hp;
    }

    [Serializable]
    public class BossPlayerData : SaveableClass
    {
        public long LastDailyBossReset;
        public List<BossState> DailyBosses = new List<BossState>();
        public long LastWorldBossChanceReset;
        public int WorldBossAttackChance;
    }
}
