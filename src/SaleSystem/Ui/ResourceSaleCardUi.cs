/*
 * Shows one ResourceSaleItem as a sale card and starts its in-app purchase when Buy is pressed.
 * itemData must be set before Refresh or a click.
 */
using GameEvent.Events;
using PlayerData;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Scene_Main_Menu.Special_Shop.Bundle;
using Scene_Main_Menu.Special_Shop.Data;
namespace SaleSystem.Ui
{
    public class ResourceSaleCardUi : BaseSaleCardUi
    {
        [HideInInspector]
        public ResourceSaleItem itemData;
        
        private void Awake()
        {
            btnBuy.onClick.AddListener(() =>
            {
                GameSingleton.Instance.InappPurchaseManager.BuyConsumable(itemData.PackId, null, itemData);
            });
        }

        public void Refresh()
        {
            // N0 adds group separators and no decimals; for example, 12000 shows as 12,000 in an
            // English culture.
            packValue.text = $"{itemData.Value:N0}";
            saleTextValue.text = "-" + itemData.SaleValue + "%";

            var productMetadata = GameSingleton.Instance.InappPurchaseManager.GetProductMetadata(itemData.PackId);

            if (productMetadata != null)
            {
                var price = productMetadata.localizedPrice;

                // Recovers the pre-sale price from the discount: a price of 3 at SaleValue 40
                // gives 3 / 60 * 100 = 5.
                var oldPrice = price / (100 - itemData.SaleValue) * 100;
                
                newPriceText.text = $"{productMetadata.isoCurrencyCode} {price:#,#.##}";
                oldPriceText.text = $"{productMetadata.isoCurrencyCode} {oldPrice:#,#.##}";
            }
            
            // GetPackVisual returns null when the database has no visual for this PackId, so such
            // an entry is required here.
            var visualData = SaleManager.Instance.GetPackVisual(itemData.PackId);
            
            packIcon.sprite = visualData.PackIcon;
            packIcon.SetNativeSize();
            
            resourceIcon.sprite = SaleManager.Instance.GetResourceId(itemData.Type);
        }
    }
}
