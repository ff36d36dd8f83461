/*
 * Fills a small cost display with an icon and a number, coloured by whether the player has enough,
 * or shows a plain message in place of both. The two SetValue overloads differ in where the icon
 * and the have-enough check come from: a player resource type, or an item id checked against the
 * inventory's hero fragment value. SetMessage swaps to the message view.
 */
using Common.Utilities;
using Database;
using Managers.Inventory;
using PlayerData;
using Scene_Main_Menu.Special_Shop.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Common.UI
{
    public class ShowResourceValue : MonoBehaviour
    {
        [Space(10)]
        [SerializeField] private Image resourceIcon;

        [SerializeField] private Text resourceText;

        [SerializeField] private Text messageText;

        /// <summary>
        /// Colour names are inserted into a rich-text color tag, so any value that tag accepts
        /// works here.
        /// </summary>
        [SerializeField] private string normalColor = "black";

        [SerializeField] private string invailColor = "red";


        public void SetValue(PlayerResourceWithValue valueData)
        {
            resourceIcon.gameObject.SetActive(true);
            resourceText.gameObject.SetActive(true);

            // The message label is optional for the SetValue paths; SetMessage, however, needs it
            // assigned.
            if (messageText != null)
            {
                messageText.gameObject.SetActive(false);
            }

            var resourceSpr = Singleton<DatabaseManager>.Instance.ItemDatabaseManager.GetResourceSpr(valueData.ResourceType);
            resourceIcon.sprite = resourceSpr;

            var isValueInvail = Singleton<PlayerManager>.Instance.IsValueVaild(valueData.ResourceType, valueData.Value, false);
            // When the player check returns true the value uses normalColor, otherwise
            // invailColor. N0 adds group separators and no decimals, so 12500 becomes 12,500 under
            // an English culture.
            resourceText.text = string.Format("<color={0}>{1:N0}</color>", isValueInvail ? normalColor : invailColor, valueData.Value);
        }

        public void SetValue(ItemIdWithvalue itemValue)
        {
            resourceIcon.gameObject.SetActive(true);
            resourceText.gameObject.SetActive(true);

            if (messageText != null)
            {
                messageText.gameObject.SetActive(false);
            }

            var resourceSpr = Singleton<DatabaseManager>.Instance.ItemDatabaseManager.GetItemVisual(itemValue.ItemId).Icon;
            resourceIcon.sprite = resourceSpr;
            // Colour is normal when the hero fragment value is at least ItemValue; holding 40
            // against a cost of 50 shows red with the default colours.
            var isValueInvail = Singleton<InventoryManager>.Instance.GetHeroFragementValue() >= itemValue.ItemValue;
            resourceText.text = string.Format("<color={0}>{1:N0}</color>", isValueInvail ? normalColor : invailColor, itemValue.ItemValue);

        }

        public void SetMessage(string message)
        {
            resourceIcon.gameObject.SetActive(false);
            resourceText.gameObject.SetActive(false);
            messageText.gameObject.SetActive(true);
            messageText.text = message;
        }
    }
}
