using System;
using Common.Utilities;
using CreepSystem.Models;
using GameConfigs;
using GameEvent.Events.Notification;
using System.Collections.Generic;
using UniRx;

namespace LuckySummon
{
    /// <summary>
    /// When each chest was last opened for free, kept in the save folder, and whether the free chest is ready.
    /// </summary>
    public class LuckyBoxColdDownTimeData : Singleton<LuckyBoxColdDownTimeData>
    {
        private const string DataFile = "/luckybox.dat";

        private static FreeOpenTimes Load()
        {
            return FileHelper.LoadPlayerResourceFromFile<FreeOpenTimes>(DataFile) ?? new FreeOpenTimes();
        }

        public long GetLastTimeFreeOpenOfBox(LuckyBoxType boxType)
        {
            return Load().LastFreeOpen.TryGetValue(boxType, out var ticks) ? ticks : 0;
        }

        public void UpdateLastTimeFreeOpenBox(LuckyBoxType boxType, long ticks)
        {
            var data = Load();
            data.LastFreeOpen[boxType] = ticks;
            FileHelper.SaveDataToFile(data, DataFile);
        }

        /// <summary>
        /// Marks the summon button when the free chest's cool-down has passed.
        /// </summary>
        public void CheckFreeChest()
        {
            long coolDown = Singleton<GameConfigManager>.Instance.GetValue().FREE_BOX_COOLDOWN;
            bool isReady = DateTime.Now.Ticks - GetLastTimeFreeOpenOfBox(LuckyBoxType.FreeBox) >= coolDown;
            MessageBroker.Default.Publish(new OnSetNotificationValueEvent(NotiCategory.FreeChest, isReady ? 1 : 0));
        }

        [Serializable]
        private class FreeOpenTimes : SaveableClass
        {
            public Dictionary<LuckyBoxType, long> LastFreeOpen = new Dictionary<LuckyBoxType, long>();
        }
    }
}
