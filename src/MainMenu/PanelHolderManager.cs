using Common.Utilities;
using UnityEngine;

namespace MainMenu
{
    public enum GamePanel
    {
        SelectAvatar
    }

    /// <summary>
    /// The menu's panels by name: closing one hides it and its cover.
    /// </summary>
    public class PanelHolderManager : Singleton<PanelHolderManager>
    {
        [SerializeField] private AvatarPanelController selectAvatarPanel;

        public void ClosePanel(GamePanel panel)
        {
            switch (panel)
            {
                case GamePanel.SelectAvatar:
                    GameEvent.EventDispatcherPortal.ShowUIWithCoverEvent(selectAvatarPanel.transform.rectTransform(), false);
                    break;
            }
        }
    }
}
