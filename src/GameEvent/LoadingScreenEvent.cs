using System;
using GameEvent.Contracts;

namespace GameEvent
{
    public enum LoadingType
    {
        LoadScene,
        LoadNextMapStage,
        LoadPrevMapStage
    }

    /// <summary>
    /// Asks the loading screen to cover a screen switch: it runs OnLoad while it shows (after HoldOnLoad
    /// seconds), then OnComplete once it has hidden.
    /// </summary>
    public class LoadingScreenEvent : IGameEvent
    {
        public LoadingType Type;
        public Action OnLoad;
        public Action OnComplete;
        public float HoldOnLoad;

        public LoadingScreenEvent(LoadingType type, Action onLoad)
        {
            Type = type;
            OnLoad = onLoad;
        }

        public LoadingScreenEvent(LoadingType type, Action onLoad, Action onComplete) : this(type, onLoad)
        {
            OnComplete = onComplete;
        }

        public LoadingScreenEvent(LoadingType type, Action onLoad, float holdOnLoad) : this(type, onLoad)
        {
            HoldOnLoad = holdOnLoad;
        }
    }

    /// <summary>
    /// Turns the touch input of the scene on and off.
    /// </summary>
    public static class GameEventSystem
    {
        public static bool Enable
        {
            get => UnityEngine.EventSystems.EventSystem.AcceptsInput;
            set => UnityEngine.EventSystems.EventSystem.current.enabled = value;
        }
    }

    public class FinishVideoRewardEvent
    {
    }

    /// <summary>
    /// Shows or hides the cover that blocks input while a process (a purchase) runs.
    /// </summary>
    public class ShowProcessCoverEvent
    {
        public bool IsShow;

        public ShowProcessCoverEvent(bool isShow)
        {
            IsShow = isShow;
        }
    }
}
