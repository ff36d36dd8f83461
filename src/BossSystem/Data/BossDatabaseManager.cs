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
        /// Today's daily bosses with their health, renewed first on a new day.
        /// </summary>
        public List<BossState> DailyBosses
        {
            get
            {
                CheckAndResetDailyBoss();
                return PlayerData.DailyBosses;
            }
        }

        /// <summary>
        /// The boss at the position falls to no health. Only the daily bosses keep their health, so the type
        /// names no other list.
        /// </summary>
        public void KillBoss(BossType bossType, int position)
        {
            SetDamageToBoss(bossType, position, DailyBosses[position].Hp);
        }

        /// <summary>
        /// The boss at the position loses the damage from its health, down to none.
        /// </summary>
        public void SetDamageToBoss(BossType bossType, int position, int damage)
        {
            var boss = DailyBosses[position];
            boss.Hp = Math.Max(0, boss.Hp - damage);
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
