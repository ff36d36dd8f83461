/*
 * Fills one shop slot from the item database with the localized name, description, price and an
 * icon for the price currency, which is looked up as an item by priceID. A sold slot has its
 * button disabled and its sold mark shown; MarkThisSlotAsSold applies that state alone and leaves
 * the rest of the slot as drawn.
 */
using Common.Utilities;
using Database;
using Inventory;
using Inventory.LogicManger;
using Inventory.Models;
using Inventory.UIControler;
using UnityEngine;
using UnityEngine.UI;

namespace MainMenu
{
    public class SlotItemMagicShop : MonoBehaviour

    {
        [SerializeField] private IconVisualForReward iconVisualForReward;
        [SerializeField] private Text textItemName;
        [SerializeField] private Text textItemDesc;
        [SerializeField] private Text textItemPrice;
        [SerializeField] private Image imgPriceType;
        [SerializeField] private GameObject soldMark;
        [SerializeField] private Button button;

        public void PresentSlotItem(int itemID, int itemCount, int priceID, int priceValue, bool isSold)
        {
            var itemDatabase = Singleton<DatabaseManager>.Instance.ItemDatabaseManager;
            var item = itemDatabase.GetItemById(itemID);
            textItemName.text = GameSettingManager.GetString(item.ItemName);
            textItemDesc.text = item.GetDetailString();
            textItemPrice.text = priceValue.ToString();
            imgPriceType.sprite = itemDatabase.GetItemVisual(priceID).Icon;
            // Button and mark are always set together, so presenting an unsold item again clears
            // an earlier sold state.
            button.interactable = !isSold;
            soldMark.SetActive(isSold);
            iconVisualForReward.ShowIcon(item, itemCount);
        }

        public void MarkThisSlotAsSold()
        {
            button.interactable = false;
            soldMark.SetActive(true);
        }
    }
}
