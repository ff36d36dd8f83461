/*
 * Checks how PlayerManager changes, announces, records and refuses changes to player resources.
 * The constructor sets Gold to 100 and Gem to 50, and xUnit builds a new instance for each test,
 * so every test starts from those amounts. Each test gets its event collections from TestGame
 * before acting and checks them afterwards.
 */
using System.Collections.Generic;
using Common.Utilities;
using GameEvent.Events;
using GameEvent.Events.Popup;
using PlayerData;
using Xunit;

namespace Game.Tests
{
    public class PlayerResourceTests
    {
        private readonly PlayerManager _player;

        public PlayerResourceTests()
        {
            TestGame.Boot();
            _player = Singleton<PlayerManager>.Instance;
            // These starting amounts make the expected figures below exact.
            _player.SetResourceValue(PlayerResourceType.Gold, 100);
            _player.SetResourceValue(PlayerResourceType.Gem, 50);
        }

        [Fact]
        public void SpendingAndGainingChangeTheValueAnnounceItAndSaveIt()
        {
            // The money change is watched on two channels, Dispatched and Received; quest reports
            // are watched on Dispatched.
            var dispatched = TestGame.Dispatched<MoneyValueChangeEvent>();
            var published = TestGame.Received<MoneyValueChangeEvent>();
            var quests = TestGame.Dispatched<ReportQuestDataEvent>();

            // A negative amount spends and a positive one gains: Gold 100 - 40 = 60, and Gem 50 +
            // 20 - 5 = 65.
            _player.ConsumeResourceValue(PlayerResourceType.Gold, -40);
            _player.ConsumeResourceValue(PlayerResourceType.Gem, 20);
            _player.ConsumeResourceValue(PlayerResourceType.Gem, -5);

            Assert.Equal(60, _player.GetValue(PlayerResourceType.Gold));
            Assert.Equal(65, _player.GetValue(PlayerResourceType.Gem));
            // Three changes give three dispatched money events, and the first published one
            // carries Gold's new value, 60.
            Assert.Equal(3, dispatched.Count);
            Assert.Equal(60, published[0].NewValue);
            // The Gold spend is expected to produce no quest report. Only the two Gem changes do,
            // the gain first and then the use, and the use report's Archive holds the 5 spent as a
            // positive number.
            Assert.Equal(new[] { QuestSystem.EQuestType.GainGem, QuestSystem.EQuestType.UseGem }, quests.ConvertAll(q => q.QuestType));
            Assert.Equal(5, quests[1].Archive);
            // Lifetime totals keep absolute amounts: 20 Gem earned, with the 5 spent not
            // subtracted, and 40 Gold used.
            Assert.Equal(20, _player.TotalResourceEarned(PlayerResourceType.Gem));
            Assert.Equal(40, _player.TotalResourceUsed(PlayerResourceType.Gold));

            // The singleton is read again after Reload rather than through _player, and Gold still
            // at 60 shows that the spend was persisted.
            TestGame.Reload();
            Assert.Equal(60, Singleton<PlayerManager>.Instance.GetValue(PlayerResourceType.Gold));
        }

        [Fact]
        public void ASpendBelowZeroIsRefusedWithTheOutOfResourceEvent()
        {
            var outOf = TestGame.Dispatched<OpenPopupOutOfResource>();

            // The 101 asked for is one more than the 100 Gold held, so the spend is refused. The
            // value stays at 100, and exactly one out-of-resource event names Gold.
            _player.ConsumeResourceValue(PlayerResourceType.Gold, -101);

            Assert.Equal(100, _player.GetValue(PlayerResourceType.Gold));
            Assert.Equal(PlayerResourceType.Gold, Assert.Single(outOf).ResourceType);
        }

        [Fact]
        public void AffordabilityChecksFireAtMostOneOutOfResourceEvent()
        {
            var outOf = TestGame.Dispatched<OpenPopupOutOfResource>();
            var costs = new List<PlayerResourceWithValue>
            {
                new PlayerResourceWithValue { ResourceType = PlayerResourceType.Gold, Value = 60 },
                new PlayerResourceWithValue { ResourceType = PlayerResourceType.Gem, Value = 30 }
            };

            // Asking for exactly the 100 Gold held passes.
            Assert.True(_player.IsValueVaild(PlayerResourceType.Gold, 100));
            // With the true flag, the failing check at 101 raises the first of the two expected
            // events.
            Assert.False(_player.IsValueVaild((int)PlayerResourceType.Gold, 101, true));
            // Cost 60 Gold times 1 fits within 100, so no event is raised despite the flag.
            Assert.True(_player.IsValueVaild(costs[0], 1, true));
            // Times 2 both entries fail (120 > 100 Gold, 60 > 50 Gem), yet only one event is
            // expected, for Gold, the first entry.
            Assert.False(_player.IsValueVaild(costs, 2, true));
            // Gem at 30 passes on its own, but 30 times 2 = 60 exceeds 50. Neither call passes
            // true, so no event is added.
            Assert.False(_player.IsValueVail(costs[1], false) && _player.IsValueVaild(costs[1], 2));

            Assert.Equal(new[] { PlayerResourceType.Gold, PlayerResourceType.Gold }, outOf.ConvertAll(e => e.ResourceType));
        }
    }
}
