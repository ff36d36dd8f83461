/*
 * Describes one purchasable subscription: its type, the ordered daily reward items, one-time bonus
 * items and heroes, sprites, a name key and a sale multiplier. Completing the purchase registers
 * the subscription with SubscriptionManager and hands out the bonuses straight away, while the
 * daily items are claimed one at a time through SubscriptionItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Hero.Manager;
using Hero.Models;
using Managers.Inventory;
using Scene_Main_Menu.Special_Shop;
using Scene_Main_Menu.Special_Shop.Data;
using Subscription.Logic;
using UnityEngine;

namespace Subscription.Models
{
    [Serializable]
    public class SubscriptionPackage : IShopItem
    {
        [SerializeField]
        private SubscriptionType type;
        [SerializeField]
        private List<SubscriptionItem> data;
        [SerializeField]
        private List<ItemIdWithvalue> bonusRewardItem;
        [SerializeField]
        private List<MinimalHeroData> bonusHero;
        [SerializeField]
        private Sprite packSprite;
        [SerializeField]
        private Sprite itemSprite;

        [SerializeField]
        private string packageName;
        /// <summary>
        /// Multiplier the panel applies to the store price to show the pre-sale price, and times
        /// 100 as the benefit percentage; for example 5 gives 500 %.
        /// </summary>
        [SerializeField]
        private int saleValue;

        public Sprite PackSprite
        {
            get => packSprite;
            set => packSprite = value;
        }

        public Sprite ItemSprite
        {
            get => itemSprite;
            set => itemSprite = value;
        }

        public int GetTotalPackValue()
        {
            // Sums each daily item's amount: three days of 100 give 300, an empty list gives 0.
            return data.Sum(item => item.Item.ItemValue);
        }

        public List<MinimalHeroData> BonusHero
        {
            get => bonusHero;
            set => bonusHero = value;
        }

        public string PackageName
        {
            get => packageName;
            set => packageName = value;
        }

        public List<ItemIdWithvalue> BonusRewardItem
        {
            get => bonusRewardItem;
            set => bonusRewardItem = value;
        }

        public int SaleValue
        {
            get => saleValue;
            set => saleValue = value;
        }

        public SubscriptionType Type
        {
            get => type;
            set => type = value;
        }

        public List<SubscriptionItem> Data
        {
            get => data;
            set => data = value;
        }

        public void OnPurchaseCompleted()
        {
            // Registering first resets progress and marks the purchase bit before any bonus is
            // granted.
            SubscriptionManager.Instance.OnPurchaseSubScription(type);
            // Null or empty bonus lists are skipped.
            if (bonusRewardItem != null && bonusRewardItem.Count > 0)
                InventoryManager.Instance.AddItemList(bonusRewardItem);
            if (bonusHero != null && bonusHero.Count > 0)
            {
                foreach (var hero in bonusHero)
                {
                    HeroManager.Instance.AddHero(hero);
                }
            }
        }
    }
}
