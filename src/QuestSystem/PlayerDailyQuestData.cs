/*
 * Serializable record of the last login time and one progress entry per daily quest, saved to and
 * loaded from JSON by DailyQuestManager. Its helpers act on the first entry whose type matches and
 * ignore any later ones.
 */
using System;
using System.Collections.Generic;
using DailyQuest;
using GameEvent;
using QuestSystem;
using UnityEngine;

namespace QuestSystem
{
    [Serializable]
    public class PlayerDailyQuestData
    {
        [SerializeField] private DateTime lastLogin = new DateTime();

        [SerializeField] private List<QuestDataStruct> data = new List<QuestDataStruct>();


        public DateTime LastLogin
        {
            get => lastLogin;
            set => lastLogin = value;
        }

        public List<QuestDataStruct> Data
        {
            get => data;
            set => data = value;
        }


        public void ArchiveAPartOfQuest(EQuestType quest, int archive)
        {
            for (int counter = 0; counter < data.Count; counter++)
            {
                if (data[counter].questType == quest)
                {
                    // A type with no entry is ignored; a negative amount lowers progress.
                    data[counter].currentProgress += archive;
                    break;
                }
            }
        }

        public bool IsOtherDay(DateTime current)
        {
            // Only calendar dates count: last login at 23:50 and current 00:05 the next day gives
            // true, and a clock set back gives false.
            return current.Date > lastLogin.Date;
        }

        public bool IsCompleteSomeQuest(EQuestType questType, int target)
        {
            foreach (var elementData in data)
            {
                // The first entry of the type decides; a missing type gives false.
                if (elementData.questType == questType)
                {
                    if (elementData.currentProgress >= target)
                    {
                        return true;
                    }

                    return false;
                }
            }

            return false;
        }
    }
}
