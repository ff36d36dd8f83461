/*
 * Events asking for popups: an out-of-resource popup for a resource type, a message popup, the
 * slot expansion popup, and a toast with its text.
 */
using GameEvent.Events;

namespace GameEvent.Events.Popup
{
    public class OpenPopupOutOfResource
    {
        public PlayerResourceType ResourceType;

        public OpenPopupOutOfResource(PlayerResourceType resourceType)
        {
            ResourceType = resourceType;
        }
    }

    public class OpenMessagePopupEvent
    {
        public string Message;

        public OpenMessagePopupEvent(string message)
        {
            Message = message;
        }
    }

    public class OpenPopupExpandSlotEvent
    {
    }

    public class ShowToastEvent
    {
        public string Message;

        public ShowToastEvent(string message)
        {
            Message = message;
        }
    }
}
