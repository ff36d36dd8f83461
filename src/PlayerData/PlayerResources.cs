/*
 * Serializable store of the player's resource amounts, kept in private dictionaries that read 0
 * for any type never set. It also keeps the last regen time of stamina and power, subscription
 * progress and claim times, the invited friend ids, and a buy count per special pack. A new player
 * starts with the constructor's amounts.
 */
using System;
using System.Collections.Generic;
using CreepSystem.Models;
using GameEvent.Events;
using Scene_Main_Menu.Special_Shop.Data;

namespace PlayerData
{
    /// <summary>
    /// The player's resource values, with the totals earned and used of each, the regen times and the invite list.
    /// A new player starts with the values of the constructor.
    /// </summary>
    [Serializable]
    public class PlayerResources : SaveableClass
    {
        /// <summary>
        /// Current amounts. ChangeValue sets them directly, while AddValue and MinusValue also
        /// update the totals below.
        /// </summary>
        private Dictionary<PlayerResourceType, int> _values = new Dictionary<PlayerResourceType, int>();
        /// <summary>
        /// Earned totals grow only through AddValue and used totals only through MinusValue;
        /// ChangeValue touches neither.
        /// </summary>
        private Dictionary<PlayerResourceType, int> _earned = new Dictionary<PlayerResourceType, int>();
        private Dictionary<PlayerResourceType, int> _used = new Dictionary<PlayerResourceType, int>();

        /// <summary>
        /// DateTime.Now ticks of the last regen count for each resource.
        /// </summary>
        public Dictionary<PlayerResourceType, long> lastTimeRegen = new Dictionary<PlayerResourceType, long>();
        public List<string> listFriendIdInvited = new List<string>();
        public int playCount;

        public long LastTimeResetChanceBuyStamina { get; set; }

        /// <summary>The days claimed of each subscription, and the day of the last claim.</summary>
        public int subscription7Progress;
        public int subscription30Progress;
        public int subscriptionGold7Progress;
        public int subscriptionGold30Progress;
        public long lastTimeClaimRewardSub7;
        public long lastTimeClaimRewardSub30;
        public long lastTimeClaimGoldSub7;
        public long lastTimeClaimGoldSub30;

        /// <summary>One bit per subscription bought.</summary>
        public int SubscriptionPurchaseStatus { get; set; }

        private Dictionary<SpecialPackage, int> _specialPackBuyCount = new Dictionary<SpecialPackage, int>();

        public int GetPackageBuyCount(SpecialPackage packId)
        {
            return _specialPackBuyCount.TryGetValue(packId, out var count) ? count : 0;
        }

        public void BuyOneMoreSpecialPack(SpecialPackage packId)
        {
            // Example: a pack never bought reads 0, so its first buy stores 1.
            _specialPackBuyCount[packId] = GetPackageBuyCount(packId) + 1;
        }

        public PlayerResources()
        {
            _values[PlayerResourceType.Gold] = 5000;
            _values[PlayerResourceType.Gem] = 100;
            _values[PlayerResourceType.Stamina] = 60;
            _values[PlayerResourceType.Power] = 60;
            _values[PlayerResourceType.InventorySlot] = 50;
            _values[PlayerResourceType.BuyPower] = 10;
            _values[PlayerResourceType.BuyStamina] = 10;
            // The regen clock starts at creation, so elapsed regen time counts from now.
            lastTimeRegen[PlayerResourceType.Stamina] = DateTime.Now.Ticks;
            lastTimeRegen[PlayerResourceType.Power] = DateTime.Now.Ticks;
        }

        public int GetValue(PlayerResourceType type)
        {
            return _values.TryGetValue(type, out var value) ? value : 0;
        }

        public void ChangeValue(PlayerResourceType type, int value)
        {
            _values[type] = value;
        }

        public void AddValue(PlayerResourceType type, int value)
        {
            // Example: with 5000 gold, AddValue(Gold, 200) gives 5200, and earned goes from 0 to
            // 200.
            _values[type] = GetValue(type) + value;
            _earned[type] = GetValueEarned(type) + value;
        }

        public void MinusValue(PlayerResourceType type, int value)
        {
            // No lower bound is applied: taking 70 from 60 stamina leaves -10, and used rises by
            // 70.
            _values[type] = GetValue(type) - value;
            _used[type] = GetValueUsed(type) + value;
        }

        public int GetValueEarned(PlayerResourceType type)
        {
            return _earned.TryGetValue(type, out var value) ? value : 0;
        }

        public int GetValueUsed(PlayerResourceType type)
        {
            return _used.TryGetValue(type, out var value) ? value : 0;
        }
    }
}
