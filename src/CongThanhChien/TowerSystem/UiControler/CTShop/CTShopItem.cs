/*
 * Represents one shop slot. SetData stores a CTShopItemData, Refresh draws its icon, price, name
 * and description, and SetSoldMask shows whether it was bought. A click on an unsold slot whose
 * item fits in the inventory publishes a CTEventShopItemClicked. The event carries the data and
 * OnConfirmBuy, and that callback later buys through CTManager by slotId.
 */
using Common.Managers.Inventory;
using Common.UI;
using Common.Utilities;
using Database;
using CongThanhChien.TowerSystem.Models;
using Managers.Inventory;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ItemDatabaseManager = Inventory.LogicManger.ItemDatabaseManager;

namespace CongThanhChien.TowerSystem.UiControler.CTShop
{
    public class CTShopItem : MonoBehaviour
    {
        [SerializeField] private Text                      itemNameText;
        [SerializeField] private Text                      itemDesText;
        [SerializeField] private ShowResourceValue         itemPrice;
        [SerializeField] private Inventory.UIControler.IconVisualForReward itemVisual;
        [SerializeField] private GameObject                soldMasrk;
        /// <summary>
        /// Assigned by the shop panel as the slot's list index; the purchase is identified by this
        /// index, not by the item data.
        /// </summary>
        public                   int                       slotId;
        
        private                  CTShopItemData            itemData;
        
        public void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);
        }
        
        public void SetData(CTShopItemData data)
        {
            itemData = data;
        }

        public void SetSoldMask(bool isSold = false)
        {
            soldMasrk.SetActive(isSold);
        }
        
        public void Refresh()
        {
            // Requires SetData first, because itemData is null until then.
            var currentItem = itemData.Item;
            itemVisual.ShowIcon(currentItem.ItemId, currentItem.ItemValue);
            itemPrice.SetValue(itemData.Price);
            var itemManager = Singleton<DatabaseManager>.Instance.ItemDatabaseManager;
            var itemName = itemManager.GetItemById(currentItem.ItemId).GetDisplayName();
            var itemDes = itemManager.GetItemById(currentItem.ItemId).GetDetailString();
            itemNameText.text = itemName;
            itemDesText.text = itemDes;
        }

        public void OnItemClick()
        {
            // Clicks do nothing when the slot is marked sold or the inventory reports no room for
            // the item amount, so no confirmation opens.
            if(!soldMasrk.activeSelf && 
               !Singleton<InventoryManager>.Instance.IsInventoryFull(itemData.Item.ItemId, itemData.Item.ItemValue))
            {
                MessageBroker.Default.Publish(new CTEventShopItemClicked(itemData, OnConfirmBuy));
            }
        }

        public void OnConfirmBuy()
        {
            Debug.Log("Tao dong y mua item tai slot: " + slotId);
            // Buys by slot index, so the slot must still hold the same position in CTManager's
            // current shop list.
            Singleton<CTManager>.Instance.OnBuyItem(slotId);
        }
    }
}
