/*
 * Fills the shop purchase confirmation popup for one item. The title and body text come from the
 * item record looked up by id, and the icon and price widgets show the item and its cost.
 * textTitle and textContent are inherited from BasePopupUi.
 */
using Common.UI;
using Common.UI.Popup;
using Common.Utilities;
using Database;
using Inventory.Models;
using Inventory.UIControler;
using Scene_Main_Menu.Special_Shop.Data;
using UIControlder;
using UnityEngine;

namespace CongThanhChien.TowerSystem.UiControler.CTShop
{
    public class CTShopConfirmPopup : BasePopupUi
    {
        [SerializeField] private IconVisualForReward itemVisual;
        [SerializeField] private ShowResourceValue priceResourceValue;

        public void Refresh(ItemIdWithvalue itemData, PlayerResourceWithValue price)
        {
            var item = Singleton<DatabaseManager>.Instance.ItemDatabaseManager.GetItemById(itemData.ItemId);
            textTitle.text =  item.GetDisplayName();
            textContent.text = item.GetDetailString();
            itemVisual.ShowIcon(itemData);
            priceResourceValue.SetValue(price);
        }
    }
}
