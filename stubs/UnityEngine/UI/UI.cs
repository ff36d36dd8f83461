// Stand-in for Unity UI (UnityEngine.UI): the components' state and events. Nothing is drawn: the console
// player prints the screen as text and clicks through the same paths as a touch.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
        public Material material { get; set; }
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => (RectTransform)transform;

        /// <summary>
        /// The color's alpha is set at once, ignoring duration and ignoreTimeScale. Unity leaves
        /// color alone and fades the canvas renderer's alpha over time.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            var c = color;
            c.a = alpha;
            color = c;
        }

        public virtual void SetNativeSize()
        {
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        private string _text = "";

        public string text
        {
            get => _text;
            set => _text = value ?? "";
        }

        public int fontSize { get; set; } = 14;
        public Font font { get; set; }
        public UnityEngine.TextAnchor alignment { get; set; }
        public bool supportRichText { get; set; } = true;
        /// <summary>
        /// Sizes are estimated from character and line counts (10 characters at fontSize 14 give
        /// 70), while Unity measures the text with its font.
        /// </summary>
        public float preferredWidth => _text.Length * fontSize * 0.5f;
        public float preferredHeight => fontSize * (1 + _text.Count(c => c == '\n'));
    }

    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled
        }

        public Sprite sprite { get; set; }
        public Sprite overrideSprite { get; set; }
        public float fillAmount { get; set; } = 1;
        public Type type { get; set; }
        public bool preserveAspect { get; set; }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public Graphic targetGraphic { get; set; }

        public virtual bool IsInteractable() => interactable;

        public virtual void Select()
        {
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        private bool _isOn;
        private ToggleGroup _group;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        public ToggleGroup group
        {
            get => _group;
            set
            {
                _group?.toggles.Remove(this);
                _group = value;
                _group?.toggles.Add(this);
            }
        }

        public bool isOn
        {
            get => _isOn;
            set => Set(value, true);
        }

        public void SetIsOnWithoutNotify(bool value) => Set(value, false);

        private void Set(bool value, bool notify)
        {
            if (_isOn == value)
            {
                return;
            }
            if (!value && _group != null && !_group.allowSwitchOff && !_group.toggles.Any(t => t != this && t.isOn))
            {
                return;
            }
            _isOn = value;
            if (value && _group != null)
            {
                foreach (var other in _group.toggles.Where(t => t != this && t.isOn).ToList())
                {
                    other._isOn = false;
                    if (notify)
                    {
                        other.onValueChanged.Invoke(false);
                    }
                }
            }
            if (notify)
            {
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        internal readonly List<Toggle> toggles = new List<Toggle>();

        public bool allowSwitchOff { get; set; }

        public bool AnyTogglesOn() => toggles.Any(t => t.isOn);

        public IEnumerable<Toggle> ActiveToggles() => toggles.Where(t => t.isOn);

        public void RegisterToggle(Toggle toggle)
        {
            if (!toggles.Contains(toggle))
            {
                toggles.Add(toggle);
            }
        }

        public void SetAllTogglesOff()
        {
            foreach (var t in toggles)
            {
                // Each toggle goes through the same check as isOn, so with allowSwitchOff false
                // the last toggle that is on stays on, and no listener is told. Unity's
                // SetAllTogglesOff turns every toggle off and by default notifies.
                t.SetIsOnWithoutNotify(false);
            }
        }
    }

    public class InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        private string _text = "";

        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public int characterLimit { get; set; }

        public string text
        {
            get => _text;
            set
            {
                value = value ?? "";
                if (characterLimit > 0 && value.Length > characterLimit)
                {
                    value = value.Substring(0, characterLimit);
                }
                if (_text == value)
                {
                    return;
                }
                _text = value;
                onValueChanged.Invoke(_text);
            }
        }

        /// <summary>What a player's typing does: the text changes, then editing ends.</summary>
        public void Type(string value)
        {
            text = value;
            onEndEdit.Invoke(_text);
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public OptionData()
            {
            }

            public OptionData(string text)
            {
                this.text = text;
            }

            [SerializeField] private string m_Text;
            [SerializeField] private Sprite m_Image;

            public string text { get => m_Text; set => m_Text = value; }
            public Sprite image { get => m_Image; set => m_Image = value; }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        private int _value;

        public List<OptionData> options { get; set; } = new List<OptionData>();
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

        public int value
        {
            get => _value;
            set
            {
                value = Mathf.Clamp(value, 0, Math.Max(0, options.Count - 1));
                if (_value == value)
                {
                    return;
                }
                _value = value;
                onValueChanged.Invoke(value);
            }
        }

        public void ClearOptions() => options.Clear();

        public void AddOptions(List<string> values) => options.AddRange(values.Select(v => new OptionData(v)));

        public void AddOptions(List<OptionData> values) => options.AddRange(values);

        /// <summary>
        /// Empty here, while Unity updates the caption to the selected option.
        /// </summary>
        public void RefreshShownValue()
        {
        }
    }

    public class Slider : Selectable
    {
        /// <summary>
        /// The value is neither clamped to minValue and maxValue nor reported to any listener,
        /// while Unity does both.
        /// </summary>
        public float value { get; set; }
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1;
    }

    public class ScrollRect : UIBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        private Vector2 _normalizedPosition;

        public Vector2 velocity { get; set; }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

        /// <summary>Where the content is scrolled to (0 to 1, beyond when dragged past an edge); a change is told to the listeners.</summary>
        public Vector2 normalizedPosition
        {
            get => _normalizedPosition;
            set
            {
                if (_normalizedPosition == value)
                {
                    return;
                }
                // Only the number is kept and listeners hear of it at once. Unity moves the
                // content and reports the change on a later update.
                _normalizedPosition = value;
                onValueChanged.Invoke(value);
            }
        }

        public float horizontalNormalizedPosition
        {
            get => normalizedPosition.x;
            set => normalizedPosition = new Vector2(value, normalizedPosition.y);
        }

        public float verticalNormalizedPosition
        {
            get => normalizedPosition.y;
            set => normalizedPosition = new Vector2(normalizedPosition.x, value);
        }

        public void StopMovement() => velocity = Vector2.zero;
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
        public Vector2 spacing { get; set; }
        public int constraintCount { get; set; } = 2;
    }

    public class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class ContentSizeFitter : UIBehaviour
    {
    }

    public class GraphicRaycaster : UIBehaviour
    {
    }

    public class CanvasScaler : UIBehaviour
    {
    }

    public class Mask : UIBehaviour
    {
    }

    public static class LayoutRebuilder
    {
        /// <summary>
        /// Both do nothing here, as no layout is computed.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }

        public static void MarkLayoutForRebuild(RectTransform rect)
        {
        }
    }
}

namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }

    [Serializable]
    public class RectOffset
    {
        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>The scene's input system: while it is disabled, no touch reaches the UI.</summary>
    public class EventSystem : UI.UIBehaviour
    {
        private static EventSystem _current;

        /// <summary>The scene's event system (one is made when the scene has none).</summary>
        public static EventSystem current
        {
            get
            {
                // When none is found, one is created, while Unity's current simply returns null
                // then.
                if (_current == null)
                {
                    _current = Object.FindObjectOfType<EventSystem>() ?? new GameObject("EventSystem").AddComponent<EventSystem>();
                }
                return _current;
            }
            set => _current = value;
        }

        /// <summary>Whether a touch reaches the UI now: the event system is there and enabled.</summary>
        public static bool AcceptsInput => _current == null || _current.isActiveAndEnabled;
    }
}
