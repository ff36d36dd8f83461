using GameEvent;
using GameEvent.Events.Popup;
using UnityEngine;

namespace CommonComponents.UiControler
{
    /// <summary>
    /// A screen's back button: it returns to the screen before.
    /// </summary>
    public class ButtonBack : MonoBehaviour
    {
        public void BackToLastScene()
        {
            EventDispatcherPortal.Dispatch(new BackToLastMenuScreenEvent());
        }
    }
}
