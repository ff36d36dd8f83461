using Common.Utilities;

namespace GameEvent
{
    /// <summary>
    /// Short way to the EventDispatcher singleton.
    /// </summary>
    public static class EventDispatcherPortal
    {
        public static void Dispatch<T>(T gameEvent)
        {
            Singleton<EventDispatcher>.Instance.Dispatch(gameEvent);
        }
    }
}
