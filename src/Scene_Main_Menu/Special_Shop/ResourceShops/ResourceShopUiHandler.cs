/*
 * Fills the existing buttons under the container with the packs of one resource type, and hides
 * any buttons beyond the pack count. Clicking a gem pack opens a confirmation popup for it.
 * Clicking a money pack goes straight to the in-app purchase manager, with the pack itself passed
 * along.
 */
using System.Collections.Generic;
using Extensions;
using GameEvent;
using GameEvent.Events;
using UnityEngine;
using UnityEngine.UI;

namespace Scene_Main_Menu.Special_Shop.ResourceShops
{
    /// <summary>
    /// The shop's list of one resource's packs: one slot each, bought with gems after a confirmation or with
    /// money through the store.
    /// </summary>
    public class ResourceShopUiHandler : MonoBehaviour
    {
        [SerializeField] private List<ResourceShopItem> items;
        [SerializeField] private RectTransform container;
        [SerializeField] private PopupConfirmBuyResource popupConfirm;

        private readonly List<ResourceShopItem> _shown = new List<ResourceShopItem>();

        public void Refresh(PlayerResourceType type)
        {
            _shown.Clear();
            _shown.AddRange(items.FindAll(item => item.Type == type));
            var slots = container.GetListComponent<Button>();
            for (int i = 0; i < slots.Count; i++)
            {
                slots[i].gameObject.SetActive(i < _shown.Count);
                // Listeners are cleared on every slot at each refresh, so a slot never keeps the
                // buy action of a pack shown earlier.
                slots[i].onClick.RemoveAllListeners();
                if (i < _shown.Count)
                {
                    // Copied to a local so each click's closure holds its own pack rather than the
                    // shared loop index.
                    var item = _shown[i];
                    // Example: 1000 gold for 50 gems reads "1,000 Gold: 50 Gem" in an English
                    // culture; a money pack shows the store's local price instead.
                    slots[i].GetComponentInChildren<Text>().text = string.Format("{0:N0} {1}: {2}", item.Value, item.Type,
                        item.PaymentType == PaymentType.Gem ? item.PayValue + " Gem" : GameSingleton.Instance.InappPurchaseManager.GetLocalizePriceString(item.PackId));
                    slots[i].onClick.AddListener(() => Buy(item));
                }
            }
        }

        private void Buy(ResourceShopItem item)
        {
            if (item.PaymentType == PaymentType.Gem)
            {
                popupConfirm.item = item;
                EventDispatcherPortal.ShowUIWithCoverEvent(popupConfirm.transform.rectTransform(), true);
                // Runs after the item is assigned, so the popup shows this pack.
                popupConfirm.Refresh();
            }
            else
            {
                GameSingleton.Instance.InappPurchaseManager.BuyConsumable(item.PackId, null, item);
            }
        }
    }
}
