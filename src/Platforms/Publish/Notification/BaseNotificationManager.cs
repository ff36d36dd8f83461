/*
 * Handles a received push message. Every message is first published on the UniRx message broker
 * for any subscriber, then acted on by its type. A gift-code message reads an item id and amount
 * from its data, under the keys in DataKeyDictionnary, and adds that item to the inventory. A sale
 * message parses the JSON under the sale key into a sale event and passes it to the sale manager.
 */
using System;
using System.Collections.Generic;
using Common.Utilities;
using GameEvent.Events.Notification;
using Managers.Inventory;
using Scene_Main_Menu.Special_Shop.Data;
using UniRx;

namespace Platforms.Publish.Notification
{
    public enum FCMKey
    {
        NotificationType,
        ItemId,
        ItemValue,
        SaleEvent
    }

    public enum NorificationId
    {
        GiftCode,
        SaleResource
    }

    /// <summary>
    /// The data of a push message: its keys and values.
    /// </summary>
    public class FCMData
    {
        public Dictionary<string, string> Data;
    }

    /// <summary>
    /// Push messages: each is told to the listeners; a gift gives its item to the player and a sale is stored.
    /// </summary>
    public class BaseNotificationManager
    {
        /// <summary>
        /// The key each field has in the message's data dictionary.
        /// </summary>
        public static readonly Dictionary<FCMKey, string> DataKeyDictionnary = new Dictionary<FCMKey, string>
        {
            { FCMKey.NotificationType, "type" },
            { FCMKey.ItemId, "item_id" },
            { FCMKey.ItemValue, "value" },
            { FCMKey.SaleEvent, "event" }
        };

        public void OnGetFCMMessage(OnGetFCMNotification notification)
        {
            MessageBroker.Default.Publish(notification);
            if (notification.Type == NorificationId.GiftCode)
            {
                // A missing key throws in the lookup, and int.Parse throws on non-numeric text. In
                // either case the inventory is never reached.
                var gift = new ItemIdWithvalue
                {
                    ItemId = int.Parse(notification.Data.Data[DataKeyDictionnary[FCMKey.ItemId]]),
                    ItemValue = int.Parse(notification.Data.Data[DataKeyDictionnary[FCMKey.ItemValue]])
                };
                Singleton<InventoryManager>.Instance.AddItemList(new List<ItemIdWithvalue> { gift }, true);
            }
            else if (notification.Type == NorificationId.SaleResource)
            {
                var saleEvent = UnityEngine.JsonUtility.FromJson<SaleSystem.ResourceSaleEvent>(notification.Data.Data[DataKeyDictionnary[FCMKey.SaleEvent]]);
                Singleton<SaleSystem.SaleManager>.Instance.OnGetSaleResourceDataFromNotifi(saleEvent);
            }
        }
    }
}
