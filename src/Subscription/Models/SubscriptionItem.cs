/*
 * One day's reward inside a subscription package; its id is the zero-based day index, used both
 * for the Day label and as the day recorded when claimed.
 */
using System;
using GameEvent.Events.Common;
using Hero.Manager;
using Hero.Models;
using Managers.Inventory;
using Scene_Main_Menu.Special_Shop;
using Scene_Main_Menu.Special_Shop.Data;
using Subscription.Logic;
using UniRx;
using UnityEngine;

namespace Subscription.Models
{
    [Serializable]
    public class SubscriptionItem : IShopItem
    {
        [SerializeField]
        private int id;
        [SerializeField]
        private SubscriptionType type;
        [SerializeField]
        private ItemIdWithvalue item;

        public SubscriptionType Type
        {
            get => type;
            set => type = value;
        }

        public int Id
        {
            get => id;
            set => id = value;
        }

        public ItemIdWithvalue Item
        {
            get => item;
            set => item = value;
        }

        public void OnPurchaseCompleted()
        {
            // Claiming grants the item, then SetProgress stores id + 1 as progress, stamps today
            // and triggers a panel refresh, and finally a reward popup is requested for the same
            // item.
            InventoryManager.Instance.AddItem(item.ItemId, item.ItemValue);
            SubscriptionManager.Instance.SetProgress(type, id);
            //show ui 
            MessageBroker.Default.Publish(new OpenPopupShowRewardV1Event(item));
        }
    }
}
