/*
 * Reveals lucky-summon rewards one at a time. Each GoNextRewardItem message received while the
 * panel is enabled, or each direct ShowNextItem call, fills and shows the next icon slot from
 * RewardItemList; once every reward is shown, further calls turn on the particle effect. Icon
 * slots come from the container's existing children and none are created here, so RewardItemList
 * must not hold more entries than there are slots. The confirm button hides the panel and
 * dispatches CloseMultiRewardPanelEvent.
 */
using System.Collections.Generic;
using Extensions;
using Inventory.UIControler;
using IconVisualForRewards = Inventory.UIControler.IconVisualForReward;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using GameEvent.Events.Common;
using UniRx;

namespace Common.UI.Popup
{
    using LuckySummon;

    public class PopupShowMultilItem : MonoBehaviour
    {
        [SerializeField] private RectTransform uiContainer;
        [SerializeField] private Button confirmButton;
        [SerializeField] private GameObject iconPrefab;
        [SerializeField] private GameObject particle;
        [HideInInspector] private List<IconVisualForRewards> iconListUi = new List<IconVisualForRewards>();
        public List<LuckySummonItem> RewardItemList = new List<LuckySummonItem>();
        private int currentItemShown;
        private int rewardDataSize;

        /// <summary>
        /// Holds the message subscription; clearing it on disable means each enable subscribes
        /// exactly once instead of stacking handlers.
        /// </summary>
        private CompositeDisposable disposable = new CompositeDisposable();

        private void Awake()
        {
            iconListUi = uiContainer.GetListComponent<IconVisualForRewards>();
            confirmButton.onClick.AddListener(() =>
            {
                GameEvent.EventDispatcherPortal.ShowUIWithCoverEvent(transform.rectTransform(), false, true);
                GameEvent.EventDispatcherPortal.Dispatch(new CloseMultiRewardPanelEvent());
            });
        }

        private void OnEnable()
        {
            MessageBroker.Default.Receive<GoNextRewardItem>().Subscribe(OnNextItem).AddTo(disposable);
        }

        private void OnNextItem(GoNextRewardItem goNextRewardItem)
        {
            ShowNextItem();
        }

        private void OnDisable()
        {
            disposable.Clear();
        }

        public void HideItems()
        {
            for (int i = 0; i < iconListUi.Count; i++)
            {
                iconListUi[i].gameObject.SetActive(false);
            }
            // Resetting the counter here is what starts a new reveal from the first slot.
            currentItemShown = 0;
        }

        public void ShowNextItem()
        {
            rewardDataSize = RewardItemList.Count;

            if (currentItemShown < rewardDataSize)
            {
                var luckyItem = RewardItemList[currentItemShown];
                // A negative ItemId marks a hero reward, which is shown by hero id and star
                // instead of by item id and amount.
                if (luckyItem.ItemId >= 0)
                {
                    iconListUi[currentItemShown].ShowIcon(luckyItem.ItemId, luckyItem.Value);
                }
                else
                {
                    iconListUi[currentItemShown].ShowIcon(luckyItem.HeroId, luckyItem.HeroStar);
                }

                iconListUi[currentItemShown].SetActive(true);
                iconListUi[currentItemShown].OnItemDisplayed();

                currentItemShown++;
            }
            else
            {
                // Every call after the last reward, not only the first, refreshes the particle
                // layer and activates the effect again.
                GameObject particleObj = particle;
                particleObj.GetComponent<Common.Utilities.SetLayerForParticle>().StarRefresh();

                particleObj.SetActive(true);
            }
        }
    }
}
