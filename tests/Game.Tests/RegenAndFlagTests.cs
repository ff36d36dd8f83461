/*
 * Tests time-based resource upkeep and the flag records kept by PlayerManager. Regeneration and
 * the daily buy-chance reset read tick values stored in the player's resource database. The tests
 * write past ticks there directly instead of waiting. The notification test relies on the same 300
 * s per point that the regeneration test uses.
 */
using System;
using Common.Utilities;
using GameEvent.Events;
using GameEvent.Events.Notification;
using Gameplay;
using PlayerData;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class RegenAndFlagTests
    {
        private readonly PlayerManager _player;

        public RegenAndFlagTests()
        {
            TestGame.Boot();
            _player = Singleton<PlayerManager>.Instance;
        }

        [Fact]
        public void StaminaRegeneratesOnePointAfterTheRegenTimeUpToTheMax()
        {
            var resources = _player.GetDatabase().PlayerResources;
            _player.SetResourceValue(PlayerResourceType.Stamina, 10);
            _player.SetResourceValue(PlayerResourceType.Power, 60);
            // 301 s in the past is one second beyond the 300 s period, so one point of
            // regeneration is due.
            long due = DateTime.Now.Ticks - TimeSpan.FromSeconds(301).Ticks;
            resources.lastTimeRegen[PlayerResourceType.Stamina] = due;
            resources.lastTimeRegen[PlayerResourceType.Power] = due;

            // Waiting 2.1 s lets the periodic check run. Stamina goes from 10 to 11, Power set at
            // 60 is expected not to grow, and the stored regen time moves forward past the one
            // written.
            Engine.Wait(2.1f);

            Assert.Equal(11, _player.GetValue(PlayerResourceType.Stamina));
            Assert.Equal(60, _player.GetValue(PlayerResourceType.Power));
            Assert.True(_player.GetLastTimeRegen(PlayerResourceType.Stamina) > due);
        }

        [Fact]
        public void BuyChancesResetOnceADayAndTheReminderCountsTheMissingStamina()
        {
            var reminders = TestGame.Received<FireLocalNotificationEvent>();
            _player.SetResourceValue(PlayerResourceType.BuyPower, 2);
            // Yesterday's tick makes the first reset due. The second call on the same day is
            // expected to do nothing, so the 3 set in between survives.
            _player.GetDatabase().PlayerResources.LastTimeResetChanceBuyStamina = DateTime.Today.AddDays(-1).Ticks;

            _player.ResetSoLanMuaStamina();
            _player.SetResourceValue(PlayerResourceType.BuyPower, 3);
            _player.ResetSoLanMuaStamina();

            Assert.Equal(3, _player.GetValue(PlayerResourceType.BuyPower));
            // At 55 Stamina no reminder is expected. At 50 one reminder fires, and its time, 10 ×
            // 300 = 3000 s, counts ten missing points.
            _player.SetResourceValue(PlayerResourceType.Stamina, 55);
            _player.CalculateTimeShowLocalNotifi();
            _player.SetResourceValue(PlayerResourceType.Stamina, 50);
            _player.CalculateTimeShowLocalNotifi();
            Assert.Equal(10 * 300, Assert.Single(reminders).Data.time);
        }

        [Fact]
        public void BitFlagsKeepSpellsChestClaimsAndNewbieDays()
        {
            // Each call sets one flag or entry, and the checks on untouched ones stay false. After
            // newbie days 0 and 1 are claimed, GetNPRewardDay reports 2.
            _player.UnlockSpell(SpellType.Freeze);
            _player.ClaimChestReward(2);
            _player.SetNPRewardClaimed(0);
            _player.SetNPRewardClaimed(1);
            _player.AddFbId("friend");
            _player.AddPlayCountValue(2);

            Assert.True(_player.IsSpellUnlock(SpellType.Freeze));
            Assert.False(_player.IsSpellUnlock(SpellType.Heal));
            Assert.True(_player.IsGetChestReward(2));
            Assert.False(_player.IsGetChestReward(1));
            Assert.True(_player.CheckNPRewardClaimed(1));
            Assert.Equal(2, _player.GetNPRewardDay());
            Assert.True(_player.IsContainFbId("friend"));
            Assert.Equal(2, _player.GetUserPlayCountValue());
        }
    }
}
