/*
 * Shows an item's details: assigning Item keeps it, fills the icon, sets the popup title to the
 * item's display name and writes its description, while Hide closes the popup through the base
 * class.
 */
using Common.UI.Popup;
using UnityEngine;
using UnityEngine.UI;

namespace Inventory.UIControler
{
    /// <summary>
    /// An item's details: its icon, name, stars and description.
    /// </summary>
    public class ItemDetailPopup : BasePopupUi
    {
        [SerializeField] private IconVisualForReward itemIcon;
        [SerializeField] private Text textDescription;

        private Models.BaseItem _item;

        public Models.BaseItem Item
        {
            get => _item;
            set
            {
                _item = value;
                itemIcon.ShowIcon(_item);
                SetTitle(_item.GetDisplayName());
                textDescription.text = _item.GetDetailString();
            }
        }

        public void Hide()
        {
            OnCloseClick();
        }
    }
}
