using System;
using System.Collections.Generic;
using Common.Utilities;
using CreepSystem.Models;
using Hero.Manager;
using Tower.UiControlder;
using UniRx;
using UnityEngine;

namespace Tower.Logic
{
    /// <summary>
    /// The God Tower: its floors from the game data, and the player's attack chances per floor (full again each
    /// day) and highest floor cleared, kept in the save folder. A sweep of a floor spends its chances and gives the team
    /// its exp.
    /// </summary>
    public class TowerManager : Singleton<TowerManager>
    {
        private const string DataFile = "/tower.dat";
        private TowerDatabase _database;
        private TowerUserData _userData;

        /// <summary>The floor whose battle was started last.</summary>
        public int currentFloorEnter { get; set; }

        private TowerDatabase Database => _database ?? (_database = Resources.Load<TowerDatabase>("Data/Tower/Tower Data"));

        public TowerUserData UserData
        {
            get
            {
                if (_userData == null)
                {
                    _userData = FileHelper.LoadPlayerResourceFromFile<TowerUserData>(DataFile) ?? new TowerUserData();
                }
                if (_userData.LastChanceReset < DateTime.Today.Ticks)
                {
                    _userData.ChanceUsed.Clear();
                    _userData.LastChanceReset = DateTime.Today.Ticks;
                    SaveData();
                }
                return _userData;
            }
        }

        private void Awake()
        {
            MessageBroker.Default.Receive<CleardFloorEvent>().Subscribe(OnFloorCleared).AddTo(this);
        }

        private void OnFloorCleared(CleardFloorEvent @event)
        {
            UseAttackChances(@event.FloorId, @event.ClearCount);
            GiveTeamExp(@event.ClearCount * GetExpWinFoor(@event.FloorId));
            // Announced a frame later, once the sweep that sent the event has paid for itself.
            Observable.TimerFrame(1).Subscribe(frame => MessageBroker.Default.Publish(new FloorDataChanged { FloorId = @event.FloorId })).AddTo(this);
        }

        public FloorData GetFloorData(int floor)
        {
            return Database.Floors[floor];
        }

        public int GetExpWinFoor(int floor)
        {
            return Database.Floors[floor].ExpWin;
        }

        public int GetAtkChance(int floor)
        {
            return Database.AttackChancePerDay - GetChanceUsed(floor);
        }

        /// <summary>A won floor is cleared, and with it every floor below; the team gains the battle's exp.</summary>
        public void OnFloorWon(int floor, int exp)
        {
            GiveTeamExp(exp);
            if (floor > UserData.CurrentFloorCleared)
            {
                UserData.CurrentFloorCleared = floor;
                SaveData();
            }
        }

        private static void GiveTeamExp(int exp)
        {
            Singleton<HeroManager>.Instance.GainExp(Singleton<Database.DatabaseManager>.Instance.HeroDatabaseManager.GetTeam(TeamId.Tower), exp);
        }

        public void DecreaseAttackChance(int floor)
        {
            UseAttackChances(floor, 1);
        }

        private int GetChanceUsed(int floor)
        {
            return UserData.ChanceUsed.TryGetValue(floor, out var used) ? used : 0;
        }

        private void UseAttackChances(int floor, int count)
        {
            UserData.ChanceUsed[floor] = GetChanceUsed(floor) + count;
            SaveData();
        }

        private void SaveData()
        {
            FileHelper.SaveDataToFile(_userData, DataFile);
        }

        [Serializable]
        public class TowerUserData : SaveableClass
        {
            /// <summary>The highest floor won, -1 before the first.</summary>
            public int CurrentFloorCleared = -1;
            public Dictionary<int, int> ChanceUsed = new Dictionary<int, int>();
            public long LastChanceReset;
        }
    }
}
