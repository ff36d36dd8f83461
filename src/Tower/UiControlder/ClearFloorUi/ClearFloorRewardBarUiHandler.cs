/*
 * Runs a reward roulette for a cleared floor. Refresh takes up to five rewards from data, shows
 * them in the TowerRewardUiHandler slots under rewardContainer, and starts a picker that hops over
 * unclaimed slots and claims the one it stops on. Extra picks cost gems from tw_gemForClaim,
 * indexed by how many rewards remain. When exactly four remain and an ad is available, a rewarded
 * video can pay instead. ClaimAll pays the sum for every remaining slot. During a pick the buttons
 * are hidden and GameEventSystem is disabled, and AnimationPickRewardEnded is published when the
 * pick ends.
 */
using Common.Utilities;
using Extensions;
using GameConfigs;
using GameEvent;
using GameEvent.Events;
using Inventory.UIControler;
using PlayerData;
using Assets.Tutorial.Manager;
using MH_UTILS;
using Scene_Main_Menu.Special_Shop.Data;
using Services;
using System.Collections;
using System.Collections.Generic;
using Tower.Logic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Tower.UiControlder.ClearFloorUi
{
    public class ClearFloorRewardBarUiHandler : MonoBehaviour
    {
        [SerializeField]
        private RectTransform rewardContainer;
        [SerializeField]
        private RectTransform rewardPicker;
        [SerializeField]
        private Button getAllBtn;
        [SerializeField]
        private Button rerollBtn;
        [SerializeField]
        private Text getAllDiamonValue;
        [SerializeField]
        private Text rerollDiamonValue;

        [SerializeField]
        private GameObject imgGem;
        [SerializeField]
        private GameObject imgVideo;

#pragma warning disable 0649
        /// <summary>
        /// Ad placement id checked with IsAvailable and passed to ShowUnityAds.
        /// </summary>
        [SerializeField] private string adPlacement = string.Empty;
#pragma warning restore 0649

        /// <summary>
        /// Must be assigned before Refresh, which reads rewards from it.
        /// </summary>
        [HideInInspector]
        public FloorData data;

        /// <summary>
        /// Slot components gathered once in Awake. Every index into listReward and the picker
        /// position refers to this list.
        /// </summary>
        private List<TowerRewardUiHandler> currentReward;
        private List<ItemIdWithvalue> listReward;

        /// <summary>
        /// Index of the slot the picker sits on, and the slot ClaimReward grants.
        /// </summary>
        private int currentPickerPosition;

        private UnityAdsManager unityAdsManager;

        private void Awake()
        {
            unityAdsManager = GameSingleton.Instance.UnityAdsManager;
            currentReward = rewardContainer.GetListComponent<TowerRewardUiHandler>();
        }

        public void Refresh()
        {
            listReward = data.ListReward(5);
            var listLength = listReward.Count;
            // Slots past the reward count are left as they were, yet they are still counted by
            // GetRemainRewardCount and visited by the picker.
            for (int i = 0; i < currentReward.Count; i++)
            {
                if (i < listLength)
                {
                    currentReward[i].ShowIcon(listReward[i].ItemId, listReward[i].ItemValue);
                    currentReward[i].IsClaim = false;
                    currentReward[i].BgReward.SetActive(false);
                }
            }
            // The picker starts at slot 2 before the first spin. The loop advances before landing,
            // so the first landing is never slot 2 itself unless it is the only unclaimed slot.
            currentPickerPosition = 2;
            StartCoroutine(PlayAnimationPickItem());
        }

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        /// <summary>
        /// Pays for all remaining rewards at once without animation. With prices {10,20,30,40} and
        /// 3 remaining, indexes 1 to 3 are summed, giving 90. With too few gems, nothing happens.
        /// </summary>
        public void ClaimAll()
        {
            var gemPrice = GameConfigManager.Instance.Config.tw_gemForClaim;


            var remainCount = GetRemainRewardCount();
            int totalGemNeed = 0;
            for (int i = gemPrice.Length - remainCount; i < gemPrice.Length; i++)
            {
                totalGemNeed += gemPrice[i];
            }

            if (PlayerManager.Instance.IsValueVaild(PlayerResourceType.Gem, totalGemNeed))
            {
                PlayerManager.Instance.ConsumeResourceValue(PlayerResourceType.Gem, -totalGemNeed);
                // Moves the picker to each unclaimed slot so ClaimReward grants that slot.
                for (int i = 0; i < listReward.Count; i++)
                {
                    if (!currentReward[i].IsClaim)
                    {
                        currentPickerPosition = i;
                        ClaimReward();
                    }
                }
                RefreshButtonClaim();
            }
        }

        /// <summary>
        /// One more pick. With exactly 4 remaining and an ad available, the video pays. Otherwise
        /// the price is taken at index Length - remaining: with 4 prices, 4 remaining uses index 0
        /// and 1 remaining uses index 3. With too few gems, nothing happens.
        /// </summary>
        public void GetOneMore()
        {
            var gemPrice = GameConfigManager.Instance.Config.tw_gemForClaim;

            var remainCount = GetRemainRewardCount();

            if (remainCount == 4 && Services.UnityAdsManager.IsAvailable(adPlacement))
            {
                ShowVideoAds();
            }
            else
            {
                int gemNeed = gemPrice[gemPrice.Length - remainCount];
                if (PlayerManager.Instance.IsValueVaild(PlayerResourceType.Gem, gemNeed))
                {
                    PlayerManager.Instance.ConsumeResourceValue(PlayerResourceType.Gem, -gemNeed);
                    StartCoroutine(PlayAnimationPickItem());
                }
            }
        }

        private void ShowVideoAds()
        {
            // The first callback starts a pick and the second refreshes the buttons.
            UnityAdsManager.ShowUnityAds(adPlacement,
                () =>
                {
                    StartCoroutine(PlayAnimationPickItem());
                },
                () =>
                {
                    RefreshButtonClaim();
                },
                null);
        }

        /// <summary>
        /// Reparents the picker under the slot's BorderPlaceHolder and zeroes its anchored
        /// position, so it sits at that placeholder's anchor.
        /// </summary>
        private void SetPickerPosition()
        {
            if (!rewardPicker.gameObject.activeInHierarchy)
            {
                rewardPicker.gameObject.SetActive(true);
            }
            rewardPicker.SetParent(currentReward[currentPickerPosition].BorderPlaceHolder);
            rewardPicker.anchoredPosition3D = Vector3.zero;
        }

        /// <summary>
        /// True while any slot is unclaimed, which gates whether a pick animation runs.
        /// </summary>
        private bool IsRewardAvailAble()
        {
            foreach (var item in currentReward)
            {
                if (!item.IsClaim)
                {
                    return true;
                }
            }
            return false;
        }


        private void SetButtonActive(bool isActive)
        {
            getAllBtn.gameObject.SetActive(isActive);
            rerollBtn.gameObject.SetActive(isActive);
        }

        /// <summary>
        /// Updates the reroll and claim-all prices with the same indexing as GetOneMore and
        /// ClaimAll, switches between the video and gem icons, and sets interactability. When
        /// nothing remains, both buttons are hidden.
        /// </summary>
        private void RefreshButtonClaim()
        {
            var remainCount = GetRemainRewardCount();
            if (remainCount >= 1)
            {
                var gemPrice = GameConfigManager.Instance.Config.tw_gemForClaim;

                int gemNeedForReroll = gemPrice[gemPrice.Length - remainCount];
                rerollDiamonValue.text = string.Format("{0}", gemNeedForReroll);

                int totalGemNeed = 0;
                for (int i = gemPrice.Length - remainCount; i < gemPrice.Length; i++)
                {
                    totalGemNeed += gemPrice[i];
                }
                getAllDiamonValue.text = string.Format("{0}", totalGemNeed);

                imgVideo.SetActive((remainCount == 4) && Services.UnityAdsManager.IsAvailable(adPlacement));
                // Reads imgVideo.activeSelf, which is set on the line above, so these two lines
                // must stay in this order.
                imgGem.SetActive((remainCount < 4) || !imgVideo.activeSelf);


                // The reroll button stays usable through the video path even when gems are short.
                getAllBtn.interactable = remainCount > 0 && PlayerManager.Instance.IsValueVaild(PlayerResourceType.Gem, totalGemNeed) ? true : false;
                rerollBtn.interactable = ((remainCount == 4) && Services.UnityAdsManager.IsAvailable(adPlacement)) ||
                    (remainCount > 0 && PlayerManager.Instance.IsValueVaild(PlayerResourceType.Gem, gemNeedForReroll) ? true : false);
            }
            else
            {
                getAllBtn.gameObject.SetActive(false);
                rerollBtn.gameObject.SetActive(false);
            }
        }

        private int GetRemainRewardCount()
        {
            int result = 0;
            foreach (var item in currentReward)
            {
                if (!item.IsClaim)
                {
                    result += 1;
                }
            }
            return result;
        }

        /// <summary>
        /// The claimed-flag guard keeps a slot from adding its item to the inventory twice.
        /// </summary>
        private void ClaimReward()
        {
            if (!currentReward[currentPickerPosition].IsClaim)
            {
                currentReward[currentPickerPosition].IsClaim = true;
                currentReward[currentPickerPosition].BgReward.SetActive(true);

                Common.Utilities.Singleton<Managers.Inventory.InventoryManager>.Instance.AddItem(
                    listReward[currentPickerPosition].ItemId, listReward[currentPickerPosition].ItemValue);
            }
        }

        /// <summary>
        /// The spin length is Random.Range(count, 4*count), so 5 slots give 5 to 19 landings. Only
        /// unclaimed slots count as landings, and the delay grows by 0.01 s each time (0.2, 0.21,
        /// …). With one reward left, it lands once on that slot. Buttons stay hidden until the
        /// claim and refresh finish.
        /// </summary>
        private IEnumerator PlayAnimationPickItem()
        {
            if (IsRewardAvailAble())
            {
                SetButtonActive(false);
                var baseStep = currentReward.Count;
                var baseDelay = 0.2f;
                var stepDelay = 0.01f;

                var step = Random.Range(baseStep, baseStep * 4);
                var totalRewardRemain = GetRemainRewardCount();
                if (totalRewardRemain == 1)
                {
                    step = 1;
                }

                // Turned off for the whole spin and turned on again only after the claim and the
                // end message.
                GameEventSystem.Enable = false;
                yield return CommonStaticFields.WaitForSeconds(baseDelay);
                var isClaim = currentReward[currentPickerPosition].IsClaim;

                var rewardSize = currentReward.Count;
                // The loop ends because IsRewardAvailAble guaranteed at least one unclaimed slot
                // to land on.
                while (step > 0)
                {
                    currentPickerPosition++;
                    if (currentPickerPosition == rewardSize)
                    {
                        currentPickerPosition = 0;
                    }
                    isClaim = currentReward[currentPickerPosition].IsClaim;
                    if (!isClaim)
                    {
                        SetPickerPosition();
                        yield return CommonStaticFields.WaitForSeconds(baseDelay);
                        step--;
                        baseDelay += stepDelay;
                    }
                }
                yield return CommonStaticFields.WaitForSeconds(0.5f);
                ClaimReward();
                SetButtonActive(true);
                RefreshButtonClaim();
                MessageBroker.Default.Publish(new AnimationPickRewardEnded());
                GameEventSystem.Enable = true;
            }
            yield return null;
        }
    }
}
