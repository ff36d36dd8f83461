/*
 * Places an avatar button in the picker grid and shows its sprite; clicking it calls the caller's
 * select callback with this button's rect.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace MainMenu
{
    /// <summary>
    /// One avatar of the picker grid: clicking it selects it.
    /// </summary>
    public class AvatarElementButton : MonoBehaviour
    {
        [SerializeField] private Image avatarImage;
        [SerializeField] private Button button;

        public RectTransform RectTransform => transform.rectTransform();

        public void SetAvatar(RectTransform parent, Sprite avatar, Action<RectTransform> onSelect)
        {
            RectTransform.SetParent(parent, false);
            avatarImage.sprite = avatar;
            // The callback gets this button's own rect, so the caller can tell which avatar was
            // picked.
            button.onClick.AddListener(() => onSelect(RectTransform));
        }
    }
}
