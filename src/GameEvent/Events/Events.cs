/*
 * Events for a changed player resource value, with the new value and its type, and for whether a
 * cloud data restore succeeded.
 */
namespace GameEvent.Events
{
    public class MoneyValueChangeEvent
    {
        public int NewValue;
        public PlayerResourceType ResourceType;

        public MoneyValueChangeEvent(int newValue, PlayerResourceType resourceType)
        {
            NewValue = newValue;
            ResourceType = resourceType;
        }
    }

    public class CloudDataRestoredEvent
    {
        public bool isSucceed;

        public CloudDataRestoredEvent(bool isSucceed)
        {
            this.isSucceed = isSucceed;
        }
    }
}
