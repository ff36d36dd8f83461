using System;
using Common.Utilities;
using CreepSystem.Models;
using Database;
using GameEvent;
using GameEvent.Events.Popup;
using UnityEngine;

namespace Assets.Scripts.Arena_System.Logic
{
    /// <summary>
    /// The arena: open once a map is cleared, played in seasons kept in the save folder.
    /// </summary>
    public class ArenaManager : Singleton<ArenaManager>
    {
        private const string DataFile = "/arena.dat";

        [SerializeField] private int unlockMapId;
        [SerializeField] private int seasonDays;

        public ArenaSeason Season { get; private set; }

        public bool IsPassConditionToPlay(bool showMessage)
        {
            bool isPass = Singleton<DatabaseManager>.Instance.MapDatabaseManager.GetStar(unlockMapId) > 0;
            if (!isPass && showMessage)
            {
                Singleton<EventDispatcher>.Instance.Dispatch(new ShowToastEvent(string.Format(GameSettingManager.GetString("ArenaLocked"), unlockMapId)));
            }
            return isPass;
        }

        /// <summary>
        /// Reads the player's season; a new season starts when there is none or the last one has ended.
        /// </summary>
        public void LoadPlayerSeasonInfo(bool forceReload)
        {
            if (Season != null && !forceReload && DateTime.Now.Ticks < Season.EndTime)
            {
                return;
            }
            Season = FileHelper.LoadPlayerResourceFromFile<ArenaSeason>(DataFile);
            if (Season == null || DateTime.Now.Ticks >= Season.EndTime)
            {
                Season = new ArenaSeason
                {
                    SeasonId = Season == null ? 1 : Season.SeasonId + 1,
                    EndTime = DateTime.Today.AddDays(seasonDays).Ticks
                };
                FileHelper.SaveDataToFile(Season, DataFile);
            }
        }
    }

    [Serializable]
    public class ArenaSeason : SaveableClass
    {
        public int SeasonId;
        public long EndTime;
    }
}
