/*
 * Base behaviour for popups that have an optional title, content text, close button and confirm
 * button; subclasses extend it through Init and by overriding the two click handlers. Awake wires
 * whichever buttons are assigned, creates the close event and only then calls Init. Both default
 * click handlers ask the event dispatcher to hide this popup's rect transform through a
 * ShowUIWithCoverEvent. Disabling the object fires the close event.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Common.UI.Popup
{
    public class BasePopupUi : MonoBehaviour
    {
        [SerializeField] protected Text textTitle;
        [SerializeField] protected Text textContent;
        [SerializeField] protected Button btnClose;
        [SerializeField] protected Button btnConfirm;

        /// <summary>
        /// Created in Awake and invoked from OnDisable, so its listeners run whenever the popup is
        /// deactivated, not only after a button press.
        /// </summary>
        protected UnityEvent onCloseEvent;

        public Button BtnClose => btnClose;
        public Button BtnConfirm => btnConfirm;

        private void Awake()
        {
            if (btnClose != null)
                btnClose.onClick.AddListener(OnCloseClick);

            if (btnConfirm != null)
                btnConfirm.onClick.AddListener(OnConfirmClicked);

            // Created before Init so that subclasses can register close listeners inside Init.
            onCloseEvent = new UnityEvent();

            Init();
        }

        protected virtual void Init() { }

        private void OnDisable()
        {
            if (onCloseEvent != null)
                onCloseEvent.Invoke();
        }

        protected virtual void OnCloseClick()
        {
            GameEvent.EventDispatcherPortal.Dispatch(new ShowUIWithCoverEvent(transform.rectTransform(), false, true));
        }

        protected virtual void OnConfirmClicked()
        {
            GameEvent.EventDispatcherPortal.Dispatch(new ShowUIWithCoverEvent(transform.rectTransform(), false, true));
        }

        public void SetTitle(string title)
        {
            if (textTitle != null)
                textTitle.text = title;
        }

        public void SetContent(string content)
        {
            if (textContent != null)
                textContent.text = content;
        }

        /// <summary>
        /// Requires btnClose to be assigned, because there is no null check here; the action runs
        /// after OnCloseClick, which Awake registered first.
        /// </summary>
        public void AddCancelClickEvent(UnityAction action)
        {
            btnClose.onClick.AddListener(action);
        }

        /// <summary>
        /// Same precondition for btnConfirm; the action runs after OnConfirmClicked.
        /// </summary>
        public void AddConfirmClickEvent(UnityAction action)
        {
            btnConfirm.onClick.AddListener(action);
        }

        public void AddActionOnClosePopup(UnityAction action)
        {
            onCloseEvent.AddListener(action);
        }

        public void RemoveActionOnClosePopup(UnityAction action)
        {
            onCloseEvent.RemoveListener(action);
        }
    }
}
