/*
 * Confirmation popup for buying a resource pack with gems. Refresh, called after item is set,
 * shows the icon, the price and a "Purchase <value> <type>?" prompt with an empty title. The
 * confirm listener added in Start charges PayValue gems and grants Value of the item's type, but
 * only when the player has enough gems. The base confirm handler, registered earlier in Awake,
 * runs first and hides the popup whether or not the purchase succeeds.
 */
using PlayerData;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Common.UI.Popup;
using Common.Utilities;
using GameEvent.Events;
public class PopupConfirmBuyResource : BasePopupUi
{
    [SerializeField]
    private Image packIcon;
    [SerializeField]
    private Text textPrice;

    public ResourceShopItem item;

    void Start()
    {
        btnConfirm.onClick.AddListener(delegate
        {
            PaymentType t = item.PaymentType;
            // Any payment type other than Gem, or too few gems, makes this listener do nothing.
            if (t == PaymentType.Gem && Singleton<PlayerManager>.Instance.IsValueVaild(PlayerResourceType.Gem, item.PayValue))
            {
                // For a Stamina pack the extra call below changes Power by -1, and for a Power
                // pack it changes Exp by -1; no other type reaches that call.
                PlayerResourceType vital = item.Type == PlayerResourceType.Stamina ? PlayerResourceType.Power : PlayerResourceType.Exp;
                if (item.Type == PlayerResourceType.Stamina || item.Type == PlayerResourceType.Power)
                {
                    Singleton<PlayerManager>.Instance.ConsumeResourceValue(vital, -1, true);
                }
                Singleton<PlayerManager>.Instance.ConsumeResourceValue(PlayerResourceType.Gem, -item.PayValue, true);
                Singleton<PlayerManager>.Instance.ConsumeResourceValue(item.Type, item.Value, true);
            }
        });
    }

    public void Refresh()
    {
        packIcon.sprite = item.ItemImg;
        textPrice.text = string.Concat(item.PayValue);
        SetContent("Purchase " + item.Value + " " + item.Type + "?");
        SetTitle(string.Empty);
    }
}
