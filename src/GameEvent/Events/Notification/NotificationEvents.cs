using Platforms.Publish.Notification;

namespace GameEvent.Events.Notification
{
    public enum NotiCategory
    {
        Inventory,
        FlashSale
    }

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
