/*
 * Popup shown when the inventory is full during play. Close sends the player to the inventory tab
 * of the main menu and closes the prepare panel, confirm opens the slot-expand popup, and both
 * then hide this popup through the base handler.
 */
using GameEvent;
using GameEvent.Events;
using GameEvent.Events.Inventory;
using GameEvent.Events.Popup;
using MainMenu;

namespace Common.UI.Popup
{
    public class PopupFullInventoryWhenPlay : BasePopupUi
    {
        private void Start()
        {
            // The content text comes from the localized key "TextInventoryFull" once, at Start.
            SetContent(GameSettingManager.GetString("TextInventoryFull"));
        }

        protected override void OnCloseClick()
        {
            // to main menu
            EventDispatcherPortal.Dispatch(new ShowMainMenuScreenEvent(ScreenMainMenu.Inventory));
            EventDispatcherPortal.Dispatch(new ClosePreparePanelEvent());
            base.OnCloseClick();
        }

        protected override void OnConfirmClicked()
        {
            // The expand popup is requested before this one is hidden by the base call.
            EventDispatcherPortal.Dispatch(new OpenPopupExpandSlotEvent());
            base.OnConfirmClicked();
        }
    }
}
