/*
 * Draws one special-pack card in the shop list: icon, name, remaining purchases, sale badge, and
 * the current and pre-sale prices. Refresh takes the pack and how many times it has been bought.
 * Clicking the card opens the detail popup if the pack is still in stock. The buy button starts a
 * purchase directly and passes no IAPOrder receiver, unlike the detail popup.
 */
using GameEvent;
using GameEvent.Events.HeroShop;
using MainMenu;
using Scene_Main_Menu.Special_Shop.Data;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Common.Utilities;
using Database;
using GameEvent.Events.Popup;
using Managers.Inventory;
using UnityEngine.Purchasing;
using System.Globalization;

namespace Scene_Main_Menu.Special_Shop.Special
{

    public class SpecialItemUiHandler : MonoBehaviour
    {
        [SerializeField] private Image packImage;

        [SerializeField] private Text packName;

        [SerializeField] private Text priceText;

        [SerializeField] private Text buyCount;

        [SerializeField] private Button clickRect;

        [SerializeField] private Button btnBuy;

        [Space(10)]
        [SerializeField] private Text oldPriceText;

        [SerializeField] private Text saleValueText;

        private SpecialItem pack;

        private void Awake()
        {
            clickRect.onClick.AddListener(OnItemClicked);
            btnBuy.onClick.AddListener(PurchasePack);
        }

        /// <summary>
        /// bought defaults to 0. A maxBuyCount of 0 or less hides the counter text.
        /// </summary>
        public void Refresh(SpecialItem pack, int bought = 0)
        {
            this.pack = pack;
            packImage.sprite = pack.packIcon;
            packImage.SetNativeSize();
            packName.text = GameSettingManager.GetString(pack.packname);

            // Shows remaining over maximum: a maximum of 3 with 1 bought gives "2/3".
            buyCount.text = pack.maxBuyCount > 0 ? string.Format("{0}/{1}", pack.maxBuyCount - bought, pack.maxBuyCount) : string.Empty;

            // The button is disabled only when bought exactly equals the maximum, and this method
            // never sets it back to interactable.
            if (pack.maxBuyCount == bought)
            {
                btnBuy.interactable = false;
            }

            
            // The badge is the text's parent object and appears only for a positive sale value.
            // The text itself is set either way.
            saleValueText.transform.parent.gameObject.SetActive(pack.SaleValue > 0);
            saleValueText.text = string.Format("-{0}%", pack.SaleValue);

            var productMetadata = GameSingleton.Instance.InappPurchaseManager.GetProductMetadata(pack.packId);

            if (productMetadata != null)
            {

                decimal priceDecimal = productMetadata.localizedPrice;
                string isoCurrencyCode = productMetadata.isoCurrencyCode;
                // Undoes the discount to get the pre-sale price: 4.99 at 50 percent off gives 4.99
                // / 50 * 100 = 9.98.
                decimal priceDecimalOld = priceDecimal / (decimal)(100 - pack.SaleValue) * 100;
                // Invariant culture with "#,#.##" gives output like "USD 1,234.5". The #
                // placeholders drop trailing zeros, so 4.90 shows as 4.9.
                string priceFormattedString = string.Format(CultureInfo.InvariantCulture, "{0} {1:#,#.##}", isoCurrencyCode, priceDecimal);
                string priceFormattedStringOld = string.Format(CultureInfo.InvariantCulture, "{0} {1:#,#.##}", isoCurrencyCode, priceDecimalOld);
               priceText.text = priceFormattedString;
                oldPriceText.text = priceFormattedStringOld;
            }
            else
            {
                // Used when the purchase manager returns no metadata for this pack id.
                priceText.text = "$99.99";
                oldPriceText.text = string.Empty;
            }
        }

        void PurchasePack()
        {
            // Like the detail popup, the purchase is started only when the inventory has room for
            // the pack's contents.
            if (!InventoryManager.Instance.IsInventoryFull(pack.SpaceInInventory(), true))
            {
                GameSingleton.Instance.InappPurchaseManager.BuyConsumable(pack.packId, null, pack);
            }
        }

        void OnItemClicked()
        {
            if (IsAvailableToBuy())
            {
                MessageBroker.Default.Publish(new ShowPanelDetailItemSpecialEvent(pack));
            }
            else
            {
                EventDispatcherPortal.Dispatch(new ShowToastEvent("This package has been out of stock!"));
            }
            // Logged on every click, whether or not the pack is in stock.
            AnalyticsManager.LogViewSpecialIAPPackage(pack.packname);
        }

        private bool IsAvailableToBuy()
        {
            // A negative maximum means unlimited. Otherwise the stored purchase count must be
            // below the maximum: 2 of 3 passes, 3 of 3 fails.
            if (pack.maxBuyCount < 0)
            {
                return true;
            }

            if (Singleton<DatabaseManager>.Instance.PlayerDatabaseManager
                    .PlayerResources.GetPackageBuyCount(pack.packId) < pack.maxBuyCount)
            {
                return true;
            }

            return false;
        }


    }
}
