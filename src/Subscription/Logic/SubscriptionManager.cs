/*
 * Keeps the catalogue of subscription packages, loaded from a ScriptableObject when Start runs,
 * and the player's per-subscription state in the player database: claimed-day progress, the day of
 * the last claim and a purchase bitmask with one bit per subscription type. Each getter and setter
 * switches on the subscription type to pick the matching player field. A purchase resets a
 * subscription and sets its bit, a daily claim raises progress and stamps the day, and finishing
 * is judged against 7 or 30 days. Writers save the player data, and SetProgress and purchases
 * publish messages that the subscription panel listens for.
 */
using System;
using Common.Utilities;
using Extensions;
using GameEvent.Events.Common;
using Subscription.Datas;
using PlayerData;
using UniRx;
using UnityEngine;

namespace Subscription.Logic
{
    public class SubscriptionManager : Singleton<SubscriptionManager>
    {
        private SubscriptionDatabase database;
        private string databasePath = "Data/Subscription/Subscription Database";

        public void WarmUp()
        {
        }

        private void Init()
        {
            // The database is assigned only here, from Start, so every package lookup below needs
            // Start to have run first.
            database = Utilities.LoadScriptableObject<SubscriptionDatabase>(databasePath);
        }

        private void Start()
        {
            Init();
        }

        public int TotalSubscriptionPackage()
        {
            return database.SubPackData.Count;
        }

        public int GetIndex(SubscriptionType type)
        {
            // FindIndex gives -1 when no package has this type.
            return database.SubPackData.FindIndex(package => package.Type == type);
        }

        public Subscription.Models.SubscriptionPackage GetSubDatabase(SubscriptionType type)
        {
            // List.Find returns null when no package matches.
            return database.SubPackData.Find(package => package.Type == type);
        }

        public Subscription.Models.SubscriptionPackage GetSubDatabase(int index)
        {
            // Throws ArgumentOutOfRangeException for an index outside 0..Count-1.
            return database.SubPackData[index];
        }

        /// <summary>
        /// Return int.MinValue if you don't own the sub or it is finished
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public int GetDayClaim(SubscriptionType type)
        {
            // Stored progress counts claimed days, so it doubles as the zero-based index of the
            // next day to claim: progress 3 means days 0 to 2 are claimed and day 3, shown as Day
            // 4, is next.
            if (IsPurchaseSubscription(type))
            {
                if (!IsSubscriptionFinish(type))
                {
                    var day = GetProgress(type);
                    return day;
                }
            }

            return int.MinValue;
        }

        /// <summary>
        /// Get detail of your subscription progress
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public int GetProgress(SubscriptionType type)
        {
            var db = Singleton<PlayerManager>.Instance.GetDatabase();
            switch (type)
            {
                case SubscriptionType.None:
                    // None has no stored progress and reads as -1; enum values outside the listed
                    // cases throw.
                    return -1;
                case SubscriptionType.GemSubscription7:
                    return db.PlayerResources.subscription7Progress;
                case SubscriptionType.GemSubscription30:
                    return db.PlayerResources.subscription30Progress;
                case SubscriptionType.GoldSubscription7:
                    return db.PlayerResources.subscriptionGold7Progress;
                case SubscriptionType.GoldSubscription30:
                    return db.PlayerResources.subscriptionGold30Progress;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>
        /// Set sub progress
        /// </summary>
        /// <param name="type"> type of sub</param>
        /// <param name="day"></param>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public void SetProgress(SubscriptionType type, int day)
        {
            var db = Singleton<PlayerManager>.Instance.GetDatabase();
            switch (type)
            {
                case SubscriptionType.GemSubscription7:
                    // day is the zero-based index of the claimed day, so claiming day 0 stores
                    // progress 1, and claiming day 6 of a 7-day sub stores 7, which
                    // IsSubscriptionFinish treats as done.
                    db.PlayerResources.subscription7Progress = day + 1;
                    // DateTime.Today is midnight of the current local date, so the recorded claim
                    // time carries no time of day.
                    db.PlayerResources.lastTimeClaimRewardSub7 = DateTime.Today.Ticks;
                    break;
                case SubscriptionType.GemSubscription30:
                    db.PlayerResources.subscription30Progress = day + 1;
                    db.PlayerResources.lastTimeClaimRewardSub30 = DateTime.Today.Ticks;
                    break;
                case SubscriptionType.GoldSubscription7:
                    db.PlayerResources.subscriptionGold7Progress = day + 1;
                    db.PlayerResources.lastTimeClaimGoldSub7 = DateTime.Today.Ticks;
                    break;
                case SubscriptionType.GoldSubscription30:
                    db.PlayerResources.subscriptionGold30Progress = day + 1;
                    db.PlayerResources.lastTimeClaimGoldSub30 = DateTime.Today.Ticks;
                    break;
                default:
                    // None is not handled here, so SetProgress with None throws.
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }

            // Changes are saved, then RefreshSubscriptionPanel is published so an open
            // subscription panel re-renders.
            db.SaveData();
            MessageBroker.Default.Publish(new RefreshSubscriptionPanel());
        }

        /// <summary>
        /// Checking if player did finished all the sub's rewards
        /// </summary>
        public bool IsSubscriptionFinish(SubscriptionType type)
        {
            //Get claimed days of the sub
            var day = GetProgress(type);

            // Finish thresholds: 7-day types at 7 or more claimed days, 30-day types at 30 or
            // more; None, with progress -1, falls through to false.
            switch (type)
            {
                case SubscriptionType.GemSubscription7:
                case SubscriptionType.GoldSubscription7:
                    if (day >= 7) return true;
                    break;
                case SubscriptionType.GemSubscription30:
                case SubscriptionType.GoldSubscription30:
                    if (day >= 30) return true;
                    break;
            }

            return false;
        }

        /// <summary>
        /// last time player claim the sub rewards
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public long GetLastTimeClaimReward(SubscriptionType type)
        {
            var db = Singleton<PlayerManager>.Instance.GetDatabase();
            switch (type)
            {
                case SubscriptionType.None:
                    // None returns -1; ResetSub sets the other fields to 0.
                    return -1;
                case SubscriptionType.GemSubscription7:
                    return db.PlayerResources.lastTimeClaimRewardSub7;
                case SubscriptionType.GemSubscription30:
                    return db.PlayerResources.lastTimeClaimRewardSub30;
                case SubscriptionType.GoldSubscription7:
                    return db.PlayerResources.lastTimeClaimGoldSub7;
                case SubscriptionType.GoldSubscription30:
                    return db.PlayerResources.lastTimeClaimGoldSub30;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>
        /// Whether player has purchased the sub
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public bool IsPurchaseSubscription(SubscriptionType type)
        {
            var db = Singleton<PlayerManager>.Instance.GetDatabase();
            var sub = db.PlayerResources.SubscriptionPurchaseStatus;
            // None has no bit; other types use bit (int)type - 1, so the enum value 1 maps to bit
            // 0.
            if (type == SubscriptionType.None)
            {
                return false;
            }

            return sub.IsBitSet((int) type - 1);
        }

        /// <summary>
        /// Call this when player purchase a sub 
        /// </summary>
        /// <param name="type"></param>
        public void OnPurchaseSubScription(SubscriptionType type)
        {
            // ResetSub runs first so a repurchase starts from progress 0 and a zero last-claim
            // time; it also saves and clears this type's bit before it is set again below.
            ResetSub(type);
            var db = Singleton<PlayerManager>.Instance.GetDatabase();
            var sub = db.PlayerResources.SubscriptionPurchaseStatus;
            // For None the status is left alone, yet the data is still saved and the purchase
            // message published.
            if (type != SubscriptionType.None)
                db.PlayerResources.SubscriptionPurchaseStatus = sub.TurnBitOn((int) type - 1);


            db.SaveData();
            // The panel listens for OnSubscriptionPurchase and refreshes when the type matches the
            // package it shows.
            MessageBroker.Default.Publish(new OnSubscriptionPurchase(type));
        }

        /// <summary>
        /// Reset progress and purchase status
        /// </summary>
        /// <param name="type"></param>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public void ResetSub(SubscriptionType type)
        {
            var db = Singleton<PlayerManager>.Instance.GetDatabase();
            // The status is read once; only one case runs, so one bit is cleared per call.
            var sub = db.PlayerResources.SubscriptionPurchaseStatus;
            switch (type)
            {
                case SubscriptionType.None:
                    break;
                // The fixed bit positions 0 to 3 must line up with the (int)type - 1 positions
                // that IsPurchaseSubscription and OnPurchaseSubScription use.
                case SubscriptionType.GemSubscription7:
                    db.PlayerResources.lastTimeClaimRewardSub7 = 0;
                    db.PlayerResources.subscription7Progress = 0;
                    db.PlayerResources.SubscriptionPurchaseStatus = sub.TurnBitOff(0);
                    break;
                case SubscriptionType.GemSubscription30:
                    db.PlayerResources.lastTimeClaimRewardSub30 = 0;
                    db.PlayerResources.subscription30Progress = 0;
                    db.PlayerResources.SubscriptionPurchaseStatus = sub.TurnBitOff(1);
                    break;
                case SubscriptionType.GoldSubscription7:
                    db.PlayerResources.lastTimeClaimGoldSub7 = 0;
                    db.PlayerResources.subscriptionGold7Progress = 0;
                    db.PlayerResources.SubscriptionPurchaseStatus = sub.TurnBitOff(2);
                    break;
                case SubscriptionType.GoldSubscription30:
                    db.PlayerResources.lastTimeClaimGoldSub30 = 0;
                    db.PlayerResources.subscriptionGold30Progress = 0;
                    db.PlayerResources.SubscriptionPurchaseStatus = sub.TurnBitOff(3);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }

            // Every handled type, None included, ends with a save; unknown values throw before it.
            db.SaveData();
        }
    }
}
