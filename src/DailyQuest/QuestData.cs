using System;
using System.Collections.Generic;
using QuestSystem;
using UnityEngine;

namespace DailyQuest
{
    /// <summary>
    /// The player's progress on one quest: its level and the progress toward that level's target.
    /// </summary>
    [Serializable]
    public class QuestDataStruct
    {
        public EQuestType questType;
        public int currentLevel;
        public int currentProgress;

        public void SetQuestType(EQuestType type)
        {
            questType = type;
        }

        public EQuestType GetQuestType()
        {
            return questType;
        }

        /// <summary>
        /// The next level: its progress starts again unless the quest keeps what was achieved.
        /// </summary>
        public void LevelUpQuest(bool keepArchievement)
        {
            currentLevel++;
            if (!keepArchievement)
            {
                currentProgress = 0;
            }
        }
    }

    /// <summary>
    /// One quest of the game: its levels, each with a target and a reward.
    /// </summary>
    [Serializable]
    public class QuestElementDatabase
    {
        public EQuestType QuestType;
        public bool KeepArchievement;
        public List<QuestLevel> LevelDatabase = new List<QuestLevel>();

        public QuestLevel GetQuestReward(int level)
        {
            return LevelDatabase[level];
        }
    }

    [Serializable]
    public class QuestLevel
    {
        public int questTarget;
        public int rewardID;
        public int rewardValue;
    }

    public class FinishSomeDailyQuesEvent
    {
        public EQuestType QuestType;

        public FinishSomeDailyQuesEvent(EQuestType questType)
        {
            QuestType = questType;
        }
    }

    [CreateAssetMenu(fileName = "Daily Quest Data", menuName = "Data/Daily Quest Data")]
    public class QuestDatabase : ScriptableObject
    {
        public List<QuestElementDatabase> Quests;
    }
}
