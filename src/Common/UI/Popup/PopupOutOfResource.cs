/*
 * Popup telling the player a resource has run out. Enabling it plays a sound. Confirm maps the
 * resource type, either serialized or set through SetType, to a special-shop tab, publishes
 * OpenHeroShopEvent for that tab on the MessageBroker, and then hides the popup through the base
 * handler.
 */
using GameEvent;
using GameEvent.Events;
using GameEvent.Events.Common;
using GameEvent.Events.Popup;
using Scene_Main_Menu.Special_Shop;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Common.UI.Popup
{
    public class PopupOutOfResource : BasePopupUi
    {
        /// <summary>
        /// Defaults to Gold; callers pick another type with SetType before confirm is pressed.
        /// </summary>
        [SerializeField] private PlayerResourceType resourceType = PlayerResourceType.Gold;
        [SerializeField] private AudioSource audioLackResource;

        private void Start()
        {
        }

        protected override void OnConfirmClicked()
        {
            OpenShop();
            base.OnConfirmClicked();
        }

        private void OnEnable()
        {
            SoundManager.PlaySound(audioLackResource);
        }

        public void SetType(PlayerResourceType type)
        {
            this.resourceType = type;
        }

        public void OpenShop()
        {
            var itemName = "Diamond";
            var shopTab = SpecialShopTab.Special;
            // Gold, Gem and Stamina each open their own tab, and Power shares the Stamina tab;
            // None, Exp, Level and CTCoin keep the Special tab, and any other value throws
            // ArgumentOutOfRangeException before anything is published.
            switch (resourceType)
            {
                case PlayerResourceType.None:
                    break;
                case PlayerResourceType.Gold:
                    itemName = "Gold";
                    shopTab = SpecialShopTab.Gold;
                    break;
                case PlayerResourceType.Gem:
                    itemName = "Diamond";
                    shopTab = SpecialShopTab.Gem;
                    break;
                case PlayerResourceType.Stamina:
                    itemName = "Stamina";
                    shopTab = SpecialShopTab.Stamina;
                    break;
                case PlayerResourceType.Power:
                    itemName = "Stamina";
                    shopTab = SpecialShopTab.Stamina;
                    break;
                case PlayerResourceType.Exp:
                    break;
                case PlayerResourceType.Level:
                    break;
                case PlayerResourceType.CTCoin:
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException();
            }

            MessageBroker.Default.Publish(new OpenHeroShopEvent(shopTab));
        }

        /// <summary>
        /// Hides the confirm button and leaves only close, so OpenShop can no longer be reached
        /// from this popup.
        /// </summary>
        public void ExceptionResourceType()
        {
            btnConfirm.gameObject.SetActive(false);
        }
    }
}
