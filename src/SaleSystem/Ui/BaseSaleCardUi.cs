/*
 * Holds the inspector references shared by sale cards: the buy button, the amount, discount and
 * price texts, and the pack and resource icons. Subclasses such as ResourceSaleCardUi fill them
 * in.
 */
using GameEvent.Events;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SaleSystem.Ui
{
    public class BaseSaleCardUi : MonoBehaviour
    {
        [SerializeField]
        protected Button btnBuy;

        [SerializeField]
        protected Text packValue;

        [SerializeField]
        protected Text saleTextValue;

        [SerializeField]
        protected Text newPriceText;

        [SerializeField]
        protected Text oldPriceText;

        [SerializeField]
        protected Image packIcon;
        
        [SerializeField]
        protected Image resourceIcon;
    }
}
