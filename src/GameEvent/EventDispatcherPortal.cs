/*
 * Static helpers that send events through the EventDispatcher singleton instance.
 */
using Common.Utilities;
using UnityEngine;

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

        /// <summary>
        /// Sends the global ShowUIWithCoverEvent, by default stacked with an alpha of 230.
        /// </summary>
        public static void ShowUIWithCoverEvent(RectTransform popupTransform, bool isShow, bool isStack = true, float alpha = 230f)
        {
            Dispatch(new global::ShowUIWithCoverEvent(popupTransform, isShow, isStack, alpha));
        }
    }
}
