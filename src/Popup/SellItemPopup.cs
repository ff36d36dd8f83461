/*
 * A confirmation popup for selling inventory items. Assigning SellItemEvent totals the gold and
 * fills the labels. Confirming returns storage to normal state, sells the list through
 * InventoryManager, plays the sell sound and then runs the base confirm handling.
 */
using UnityEngine;
using UnityEngine.UI;
using Inventory.Models;
using GameEvent.Events.Inventory;
using Database;
using ItemSystem.ScriptableObjects;
using GameSetting;
using Managers.Inventory;
using Common.UI.Popup;
using GameEvent;
using Inventory.UIControler;

namespace Popup
{
    public class SellItemPopup : BasePopupUi
    {
        [Space(10)]
        [SerializeField]
        private Text _textGold;

        [Space(10)]
        [SerializeField]
        private Text _textItemName;

        private RequestSellItemListEvent _sellItemEvent;

        public RequestSellItemListEvent SellItemEvent
        {
            get { return _sellItemEvent; }
            set
            {
                _sellItemEvent = value;
                Refresh();
            }
        }

        private void Refresh()
        {
            int totalGold = 0;
            var list = _sellItemEvent.ItemList;
            for (int i = 0; i < list.Count; i++)
            {
                // Sums SellPrice × ItemValue: items at 50×3 and 20×1 give 170, shown as "+ 170".
                totalGold += _sellItemEvent.ItemList[i].SellPrice * _sellItemEvent.ItemList[i].ItemValue;
            }
            _textGold.text = string.Format("+ {0:N0}", totalGold);
            // An empty list falls to the multi-item text and shows "+ 0".
            if (list.Count == 1)
            {
                _textItemName.text = string.Format("{0}★ {1}", list[0].ItemStar, GameSettingManager.GetString(list[0].ItemName));
                textContent.text = "Sell?";
            }
            else
            {
                _textItemName.text = "Sell Items";
                textContent.text = "Do you want to sell the selected items?";
            }

        }

		[SerializeField]
		AudioClip sellItemAudioClip;

        protected override void OnConfirmClicked()
        {
            
            // Storage is set back to Normal both by event and directly on StorageUi before the
            // items are sold.
            EventDispatcherPortal.Dispatch(new ChangeStorageStateEvent(StorageState.Normal));
			InventoryManager.Instance.SellItems(_sellItemEvent.ItemList);
            StorageUi.Instance.CurrentState = StorageState.Normal;
            SoundManager.PlaySound(sellItemAudioClip);
            base.OnConfirmClicked();
        }
    }
}
