/*
 * Keeps the player's daily quest progress in a PlayerDailyQuestData and mirrors it as JSON in a
 * file under Application.persistentDataPath, rewriting the file after every change. Awake sets the
 * path and loads the file, rebuilding defaults if it is missing or unreadable; Start then listens
 * for ReportQuestDataEvent and resets everything once the calendar day differs from LastLogin.
 * Reports add progress and raise FinishSomeDailyQuesEvent when any quest can be claimed, and
 * FinishDailyQuest levels a quest up and grants its reward. Progress entries are built in
 * questDatabase order, and the index-based loops rely on that pairing.
 */
using Common.Utilities;
using DailyQuest;
using GameEvent;
using System;
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.GameEvent.Events.Common;
using GameEvent.Events.Common;
using Managers.Inventory;
using Newtonsoft.Json;
using Scene_Main_Menu.Special_Shop.Data;
using UniRx;
using UnityEngine;

namespace QuestSystem
{
    public class DailyQuestManager : QuestManager
    {
        [SerializeField] PlayerDailyQuestData playerData = new PlayerDailyQuestData();
        /// <summary>
        /// Invoked after every FinishDailyQuest call, whether or not a quest matched.
        /// </summary>
        public static HandleOnSomethingHappen onClaimDailyQuestReward;
        /// <summary>
        /// Static and assigned in Awake, so it is null before the first instance wakes.
        /// </summary>
        public static string dailyQuestDataPath;
        protected override void Awake()
        {
            base.Awake();
            dailyQuestDataPath = Application.persistentDataPath + "/Daily Quest Data.dat";
            GetQuestDataFile();
        }

        private void Start()
        {
            eventDispatcher.AddListener<ReportQuestDataEvent>(HandleOnReported);
            CheckForRefreshData();
        }

        public string JsonDataFormat
        {
            get => JsonConvert.SerializeObject(playerData);
            set
            {
                // Empty input is ignored with a warning, keeping the current data and file.
                if (string.IsNullOrEmpty(value))
                {
                    Debug.LogWarning("DailyQuest json value IsNullOrEmpty");
                    return;
                }

                playerData = new PlayerDailyQuestData();

                try
                {
                    // The fresh instance only supplies the target type; on a parse error the catch
                    // deletes the file and rebuilds defaults.
                    playerData = JsonConvert.DeserializeAnonymousType(value, playerData);
                }
                catch
                {
                    DeleteOldFile();
                    InitOrResetData();
                }

                // The parsed or rebuilt data is written back in both cases.
                SaveQuestDataFile();
            }
        }

        void GetQuestDataFile()
        {
            if (File.Exists(dailyQuestDataPath))
            {
                LoadQuestDataFile();
            }
            else
            {
                InitOrResetData();
            }
        }

        void LoadQuestDataFile()
        {
            try
            {
                // Any read or parse exception, or a JSON literal null, ends up as null in the
                // check below.
                playerData = JsonConvert.DeserializeObject<PlayerDailyQuestData>(File.ReadAllText(dailyQuestDataPath));
            }
            catch (Exception e)
            {
                Debug.Log(e);
                playerData = null;
            }

            if (playerData == null)
            {
                // InitOrResetData writes into playerData.Data, so a new instance must exist first.
                playerData = new PlayerDailyQuestData();
                DeleteOldFile();
                InitOrResetData();
            }
        }

        public void InitOrResetData()
        {
            int questCount = GetQuestCount();
            // One entry per quest, in questDatabase order, at level 0 with no progress; later
            // loops pair Data[i] with questDatabase[i].
            playerData.Data = new List<QuestDataStruct>();
            for (int counter = 0; counter < questCount; counter++)
            {
                QuestDataStruct newData = new QuestDataStruct();
                newData.SetQuestType(questDatabase[counter].QuestType);
                newData.currentLevel = 0;
                newData.currentProgress = 0;
                playerData.Data.Add(newData);
            }

            // Stamping the current time keeps CheckForRefreshData from resetting again until the
            // date changes.
            playerData.LastLogin = DateTime.Now;
            SaveQuestDataFile();
        }

        public void FinishDailyQuest(EQuestType quest)
        {
            // The count is read once, and only the first entry of the given type is handled.
            for (int counter = playerData.Data.Count, i = 0; i < counter; i++)
            {
                if (playerData.Data[i].GetQuestType() == quest)
                {
                    // The level is read before LevelUpQuest so the reward matches the level just
                    // finished; at level 0 the reward is GetQuestReward(0), whatever level
                    // follows.
                    int index = playerData.Data[i].currentLevel;
                    playerData.Data[i].LevelUpQuest(questDatabase[i].KeepArchievement);
                    var reward = questDatabase[i].GetQuestReward(index);
                    Singleton<InventoryManager>.Instance.AddItem(reward.rewardID, reward.rewardValue, true);
                    UniRx.MessageBroker.Default.Publish(new OpenPopupShowRewardV1Event(new List<ItemIdWithvalue>()
                    {
                        new ItemIdWithvalue
                        {
                            ItemId = reward.rewardID,
                            ItemValue = reward.rewardValue,
                        }
                    }, false));
                    break;
                }
            }

            // Saves and notifies even when no entry matched and nothing was granted.
            SaveQuestDataFile();
            if (onClaimDailyQuestReward != null) onClaimDailyQuestReward();
        }

        void SaveQuestDataFile()
        {
            File.WriteAllText(dailyQuestDataPath, JsonConvert.SerializeObject(playerData));
        }

        public QuestDataStruct GetQuestDataStructOfType(EQuestType questType)
        {
            foreach (var questData in playerData.Data)
            {
                if (questData.questType.Equals(questType))
                {
                    return questData;
                }
            }

            // A missing type yields a new default entry rather than null, so a null check cannot
            // detect it.
            return new QuestDataStruct();
        }

        public QuestElementDatabase GetQuestDatabase(EQuestType questType)
        {
            for (int index = 0; index < questDatabase.Length; index++)
            {
                if (questDatabase[index].QuestType == questType)
                {
                    return questDatabase[index];
                }
            }

            // Same fallback: a new default element, never null.
            return new QuestElementDatabase();
        }

        public PlayerDailyQuestData PlayerData => playerData;

        public bool IsOtherDay(DateTime now)
        {
            return playerData.IsOtherDay(now);
        }

        protected override void HandleOnReported(ReportQuestDataEvent reportEvent)
        {
            playerData.ArchiveAPartOfQuest(reportEvent.QuestType, reportEvent.Archive);
            SaveQuestDataFile();

            // Checks all quests, so the event fires when any quest is claimable, not only the
            // reported one, while carrying the reported type.
            if (HasQuestFinished())
            {
                eventDispatcher.Dispatch(new FinishSomeDailyQuesEvent(reportEvent.QuestType));
            }
        }

        public bool HasQuestFinished()
        {
            for (int counter = 0; counter < GetQuestCount(); counter++)
            {
                int currentLevelIndex = playerData.Data[counter].currentLevel;
                // Quests whose level is past the last LevelDatabase entry are skipped. Example:
                // level 1 of 3 levels, target 10 and progress 12 returns true.
                if (currentLevelIndex < questDatabase[counter].LevelDatabase.Count)
                {
                    if (playerData.Data[counter].currentProgress >=
                        questDatabase[counter].LevelDatabase[currentLevelIndex].questTarget)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public void CheckForRefreshData()
        {
            // Compares against the local clock; a new day resets every quest's level and progress.
            if (IsOtherDay(DateTime.Now))
            {
                InitOrResetData();
            }
        }

        void DeleteOldFile()
        {
            if (File.Exists(dailyQuestDataPath))
            {
                File.Delete(dailyQuestDataPath);
            }
        }
    }
}
