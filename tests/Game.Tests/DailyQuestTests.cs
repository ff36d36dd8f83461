/*
 * Checks the daily quest manager: progress arrives from resource use and from dispatched
 * ReportQuestDataEvent, and a finished quest raises FinishSomeDailyQuesEvent and is claimed for
 * its reward. The quest data is saved to disk, reloaded by a new manager, reset on a new day and
 * replaced through JsonDataFormat. The constructor builds the menu and works with the
 * DailyQuestManager found in it.
 */
using System;
using System.IO;
using Common.Utilities;
using DailyQuest;
using GameEvent;
using GameEvent.Events;
using GameEvent.Events.Common;
using PlayerData;
using QuestSystem;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class DailyQuestTests
    {
        private readonly DailyQuestManager _quests;

        public DailyQuestTests()
        {
            TestGame.Menu();
            _quests = UnityEngine.Object.FindObjectOfType<DailyQuestManager>();
        }

        /// <summary>
        /// Sends progress the way game code does, through the EventDispatcher singleton.
        /// </summary>
        private static void Report(EQuestType type, int value) => Singleton<EventDispatcher>.Instance.Dispatch(new ReportQuestDataEvent(type, value));

        [Fact]
        public void ReportedActionsAddProgressAndAFinishedQuestIsClaimedForItsReward()
        {
            var finished = TestGame.Dispatched<FinishSomeDailyQuesEvent>();
            var shown = TestGame.Received<OpenPopupShowRewardV1Event>();
            int gold = Singleton<PlayerManager>.Instance.GetValue(PlayerResourceType.Gold);

            // A consume of −20 gems is expected to add 20 to the UseGem quest without finishing
            // it.
            Singleton<PlayerManager>.Instance.ConsumeResourceValue(PlayerResourceType.Gem, -20);
            Assert.Equal(20, _quests.GetQuestDataStructOfType(EQuestType.UseGem).currentProgress);
            Assert.Empty(finished);
            // One craft finishes the CraftItem quest at once, and its progress is already in the
            // save file.
            Report(EQuestType.CraftItem, 1);
            Assert.Equal(EQuestType.CraftItem, Assert.Single(finished).QuestType);
            Assert.Contains("\"currentProgress\":1", File.ReadAllText(Path.Combine(TestGame.SaveFolder, "Daily Quest Data.dat")));

            // Claiming moves the quest to level 1 and clears its progress. It also adds 500 gold
            // and shows a reward popup whose first item is 195.
            _quests.FinishDailyQuest(EQuestType.CraftItem);
            var craft = _quests.GetQuestDataStructOfType(EQuestType.CraftItem);
            Assert.Equal(1, craft.currentLevel);
            Assert.Equal(0, craft.currentProgress);
            Assert.Equal(gold + 500, Singleton<PlayerManager>.Instance.GetValue(PlayerResourceType.Gold));
            Assert.Equal(195, Assert.Single(shown).Items[0].ItemId);
            Assert.False(_quests.HasQuestFinished());
        }

        [Fact]
        public void ANewDayResetsTheQuestsAndTheDataIsKeptAndExported()
        {
            Report(EQuestType.ChestSummon, 2);
            string json = _quests.JsonDataFormat;

            // A second manager on a new object reloads progress 2 from the save.
            var restarted = new GameObject("Restarted").AddComponent<DailyQuestManager>();
            Assert.Equal(2, restarted.GetQuestDataStructOfType(EQuestType.ChestSummon).currentProgress);
            UnityEngine.Object.DestroyImmediate(restarted.gameObject);

            // Moving the last login one day back makes CheckForRefreshData reset progress to 0.
            _quests.PlayerData.LastLogin = DateTime.Now.AddDays(-1);
            Assert.True(_quests.IsOtherDay(DateTime.Now));
            _quests.CheckForRefreshData();
            Assert.Equal(0, _quests.GetQuestDataStructOfType(EQuestType.ChestSummon).currentProgress);

            _quests.JsonDataFormat = json;
            Assert.Equal(2, _quests.GetQuestDataStructOfType(EQuestType.ChestSummon).currentProgress);
            // Text that is not JSON leaves progress at 0 rather than throwing.
            _quests.JsonDataFormat = "not json";
            Assert.Equal(0, _quests.GetQuestDataStructOfType(EQuestType.ChestSummon).currentProgress);
        }
    }
}
