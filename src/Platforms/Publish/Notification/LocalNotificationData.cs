namespace Platforms.Publish.Notification
{
    /// <summary>
    /// A reminder to show on the device after <see cref="time"/> seconds.
    /// </summary>
    public class LocalNotificationData
    {
        public bool hasSound;
        public string message;
        public string title;
        public bool isRepeat;
        public int time;
    }
}
