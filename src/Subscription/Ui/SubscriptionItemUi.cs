/*
 * Draws one daily reward row of the subscription panel and forwards its claim button to the
 * SubscriptionItem it shows; the panel assigns subItem before calling RefreshUi, which reads it.
 */
using Subscription.Logic;
using Subscription.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Subscription.Ui
{
    public class SubscriptionItemUi : MonoBehaviour
    {
        [SerializeField]
        private Text gemvalueText;
        [SerializeField]
        private Text claimText;
        [SerializeField]
        private Text dayText;
        [SerializeField]
        private Button btnClaim;
        [Space(10)]
        [SerializeField]
        private GameObject claimedImage;

        [Space(10)]
        [SerializeField]
        private Image resourceImage;
        [SerializeField]
        private Image bigImage;
        
        
        [HideInInspector]
        public SubscriptionItem subItem;

        public void RefreshUi(Sprite bigSprite, Sprite resourceSprite, bool isClaimable = false, bool isClaimed = false)
        {
            // N0 adds group separators with no decimals, e.g. 1500 becomes "1,500" under an
            // English culture.
            gemvalueText.text = string.Format("{0:N0}", subItem.Item.ItemValue);
            btnClaim.interactable = isClaimable;
            // A claimed row hides its button and shows the claimed mark; an unclaimed one keeps
            // the button, enabled only when claimable.
            btnClaim.gameObject.SetActive(!isClaimed);
            claimedImage.SetActive(isClaimed);
            claimText.text = isClaimed ? "Claimed" : "Claim";
            // Ids are zero-based, so id 0 shows Day 1.
            dayText.text = $"Day {subItem.Id + 1}";

            resourceImage.sprite = resourceSprite;
            resourceImage.SetNativeSize();

            bigImage.sprite = bigSprite;
            bigImage.SetNativeSize();
        }

        public void SetActive(bool active) => gameObject.SetActive(active);

        public void ClaimReward()
        {
            subItem.OnPurchaseCompleted();
        }
    }
}
