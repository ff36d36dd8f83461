/*
 * Notification events: a badge count per category, either set outright or added to, a local
 * notification to fire, and a received FCM message with its type and data. Both count events name
 * one category.
 */
using Platforms.Publish.Notification;

namespace GameEvent.Events.Notification
{
    /// <summary>
    /// The menu badge categories that the count events refer to.
    /// </summary>
    public enum NotiCategory
    {
        Inventory,
        FlashSale,
        FreeChest,
        Craft
    }

    /// <summary>
    /// Sets the count shown on a menu button's badge.
    /// </summary>
    public class OnSetNotificationValueEvent
    {
        public NotiCategory Category;
        public int Value;

        public OnSetNotificationValueEvent(NotiCategory category, int value)
        {
            Category = category;
            Value = value;
        }
    }

    /// <summary>
    /// The value is added to the category's current count rather than replacing it.
    /// </summary>
    public class OnAddNotifiValue
    {
        public NotiCategory Category;
        public int Value;

        public OnAddNotifiValue(NotiCategory category, int value)
        {
            Category = category;
            Value = value;
        }
    }

    public class FireLocalNotificationEvent
    {
        public LocalNotificationData Data;

        public FireLocalNotificationEvent(LocalNotificationData data)
        {
            Data = data;
        }
    }
}

namespace GameEvent.Events.Notification
{
    /// <summary>
    /// The same namespace, opened a second time; pairs the notification type with its FCM payload.
    /// </summary>
    public class OnGetFCMNotification
    {
        public NorificationId Type;
        public FCMData Data;

        public OnGetFCMNotification(NorificationId type, FCMData data)
        {
            Type = type;
            Data = data;
        }
    }
}
