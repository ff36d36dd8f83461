using System.Collections.Generic;
using Common.Utilities;
using GameEvent;
using GameEvent.Events.Tutorial;
using UnityEngine;

namespace Tutorial
{
    public enum TutorialType
    {
        None,
        UnlockBossMode,
        UnlockDarkTower
    }

    /// <summary>
    /// The tutorials: which are done and which steps are cleared (kept in the player prefs), the one in progress,
    /// and the pointer that shows the player where to touch, at anchors that the screens register.
    /// </summary>
    public class TutorialManager : MonoBehaviour
    {
        private const string CompleteKey = "TutorialComplete_";
        private const string ClearStepKey = "TutorialClearStep_";
        private static readonly Dictionary<int, RectTransform> Anchors = new Dictionary<int, RectTransform>();

        [SerializeField] private RectTransform pointer;

        private TutorialType _current = TutorialType.None;
        private RectTransform _lastAnchor;

        public RectTransform LastAnchor => _lastAnchor;

        private void Awake()
        {
            Singleton<EventDispatcher>.Instance.AddListener<TutorialClearStepsEvent>(OnClearSteps);
            pointer.gameObject.SetActive(false);
        }

        public static void RegisterAnchor(int id, RectTransform anchor)
        {
            Anchors[id] = anchor;
        }

        public bool IsCompleteTutorial(TutorialType type)
        {
            return PlayerPrefs.GetInt(CompleteKey + type) == 1;
        }

        public bool IsClearStepATutorial(TutorialType type)
        {
            return PlayerPrefs.GetInt(ClearStepKey + type) == 1;
        }

        public bool IsDoingTutorial()
        {
            return _current != TutorialType.None;
        }

        /// <summary>
        /// Starts a tutorial: the pointer goes to the panel that registers its anchor under the tutorial's number,
        /// and closing that panel completes the tutorial, so it runs once.
        /// </summary>
        public void SelectTut(TutorialType type)
        {
            _current = type;
            PointAtAnchor((int)type, false, 0, 0);
        }

        private void Update()
        {
            if (IsDoingTutorial() && _lastAnchor != null && !_lastAnchor.gameObject.activeInHierarchy)
            {
                HidePointer();
                CompleteATutorial(_current);
            }
        }

        public void CompleteATutorial(TutorialType type)
        {
            PlayerPrefs.SetInt(CompleteKey + type, 1);
            if (_current == type)
            {
                _current = TutorialType.None;
            }
        }

        public RectTransform GetAnchorWithID(int id)
        {
            return Anchors.TryGetValue(id, out var anchor) && anchor != null ? anchor : null;
        }

        /// <summary>
        /// Puts the pointer on an anchor, turned by the angle and moved by the offset.
        /// </summary>
        public void PointAtAnchor(int id, bool isShowCover, int offset, int angle)
        {
            _lastAnchor = GetAnchorWithID(id);
            if (_lastAnchor == null)
            {
                return;
            }
            pointer.SetParent(_lastAnchor, false);
            pointer.anchoredPosition = new Vector2(0, offset);
            pointer.localEulerAngles = new Vector3(0, 0, angle);
            pointer.gameObject.SetActive(true);
        }

        public void HidePointer()
        {
            pointer.gameObject.SetActive(false);
        }

        public void ResetLastAnchor()
        {
            _lastAnchor = null;
        }

        private void OnClearSteps(TutorialClearStepsEvent @event)
        {
            PlayerPrefs.SetInt(ClearStepKey + @event.Type, 1);
        }
    }
}
