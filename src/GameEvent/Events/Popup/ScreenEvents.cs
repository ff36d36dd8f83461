/*
 * Main menu screen events: switching to a screen with an optional callback, going back,
 * reinitialising data and closing the prepare panel.
 */
using System;

namespace GameEvent.Events.Popup
{
    public class ShowMainMenuScreenEvent
    {
        public ScreenMainMenu screen;
        public Action actOnSwitchScreen;

        /// <summary>
        /// The callback defaults to null, so listeners must allow for no action.
        /// </summary>
        public ShowMainMenuScreenEvent(ScreenMainMenu screen, Action act = null)
        {
            this.screen = screen;
            actOnSwitchScreen = act;
        }
    }

    public class BackToLastMenuScreenEvent
    {
    }

    public class ReInitDataEvent
    {
    }

    public class ClosePreparePanelEvent
    {
    }
}
