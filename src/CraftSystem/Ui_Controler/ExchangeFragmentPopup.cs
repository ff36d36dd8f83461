/*
 * A popup whose icons update only when FragmentId is set. Setting it shows that fragment item with
 * the count the player holds. Beside it, the hero fragment icon shows the player's hero fragment
 * total, both read from the inventory singleton.
 */
using Common.UI.Popup;
using Common.Utilities;
using Inventory.UIControler;
using Managers.Inventory;
using UnityEngine;

namespace CraftSystem.Ui_Controler
{
    /// <summary>
    /// Shows a hero's fragment with the count the player holds, next to the hero fragments.
    /// </summary>
    public class ExchangeFragmentPopup : BasePopupUi
    {
        [SerializeField] private IconVisualForReward fragmentIcon;
        [SerializeField] private IconVisualForReward heroFragmentIcon;

        private int _fragmentId;

        public int FragmentId
        {
            get => _fragmentId;
            set
            {
                _fragmentId = value;
                var inventory = Singleton<InventoryManager>.Instance;
                // An item missing from the inventory gives null, so the count shows as 0.
                fragmentIcon.ShowIcon(_fragmentId, inventory.GetItem(_fragmentId)?.ItemValue ?? 0);
                // This icon is refreshed on every set, even when only the fragment id changed.
                heroFragmentIcon.ShowIcon(6011, inventory.GetHeroFragementValue());
            }
        }
    }
}
