/*
 * Reward popup that lists the items in ItemIdList in a pool of icon slots, with an optional
 * rewarded-video button. Awake gathers the icon slots already in the container. Refresh, called
 * after ItemIdList is set, adds any missing slots through TrashMan, fills one slot per item, hides
 * the rest, plays the tween and refreshes the particle layer one frame later. While an ad plays,
 * GameEventSystem input is off; the finish, fail and skip callbacks each turn it back on, and a
 * finished video redisplays the items at double value.
 */
using System.Collections.Generic;
using Common.Utilities;
using DG.Tweening;
using Database;
using Extensions;
using GameEvent;
using Inventory.LogicManger;
using Inventory.UIControler;
using Scene_Main_Menu.Special_Shop.Data;
using Services;
using UniRx;
using UnityEngine;

namespace Common.UI.Popup
{
    public class PopupShowItemV1 : MonoBehaviour
    {
        [SerializeField] private GameObject itemPrefab;
        [SerializeField] private RectTransform itemContainer;
        [SerializeField] private GameObject btnShowAds;
        [SerializeField] private AudioSource audioReward;
        [SerializeField] private DOTweenAnimation animation;
        [SerializeField] private ParticleSystem particle;

        /// <summary>
        /// Must be set before Refresh or AddBonus, since both index it by its Count.
        /// </summary>
        private List<ItemIdWithvalue> itemIdList;
        public List<ItemIdWithvalue> ItemIdList { get => itemIdList; set => itemIdList = value; }

        private ItemDatabaseManager itemDatabase;
        private List<IconVisualForReward> itemVisualSlot = new List<IconVisualForReward>();

        private void Awake()
        {
            itemVisualSlot = itemContainer.GetListComponent<IconVisualForReward>();
        }

        private void OnEnable()
        {
            SoundManager.PlaySound(audioReward);
        }

        public void Refresh(bool isShowAds = false)
        {
            if (itemDatabase == null)
                itemDatabase = Singleton<DatabaseManager>.Instance.ItemDatabaseManager;

            List<IconVisualForReward> newIconVisualForItemUi;
            // Only the shortfall is created: with 3 slots and 5 items, 2 slots are added; with 5
            // slots and 3 items, none are added and the loop below hides the extra two.
            TrashMan.AddMissingItemToList(itemVisualSlot.Count, itemIdList.Count, itemPrefab, itemContainer, out newIconVisualForItemUi, Vector3.one);
            itemVisualSlot.AddRange(newIconVisualForItemUi);

            var sizeData = itemIdList.Count;
            for (int i = 0; i < itemVisualSlot.Count; i++)
            {
                if (i < sizeData)
                    itemVisualSlot[i].ShowIcon(itemIdList[i].ItemId, itemIdList[i].ItemValue);
                itemVisualSlot[i].SetActive(i < sizeData);
            }

            animation.DOPlay();

            // The subscription is not stored, so it fires on the next frame even if the popup has
            // closed in the meantime.
            Observable.TimerFrame(1).Subscribe((l) =>
            {
                CanvasDetail();
            });

            btnShowAds.SetActive(isShowAds);

            // The ad button shows only when the caller asks for it and the "rewardedVideo"
            // placement reports that it is available.
            if (!UnityAdsManager.IsAvailable("rewardedVideo"))
            {
                btnShowAds.SetActive(false);
            }
        }

        public void OnClickShowAds()
        {
            GameEventSystem.Enable = false;
            // Hidden at once, so the video can be started only once per Refresh.
            btnShowAds.SetActive(false);
            UnityAdsManager.ShowUnityAds("rewardedVideo", OnFinishVideo, OnFailedVideo, OnSkipVideo);
        }

        private void CanvasDetail()
        {
            particle.GetComponent<SetLayerForParticle>().StarRefresh();
        }

        public void Close()
        {
            animation.DOPause();
            GameEvent.EventDispatcherPortal.ShowUIWithCoverEvent(transform.rectTransform(), false, true);
            GameEvent.EventDispatcherPortal.Dispatch(new GameEvent.Events.LuckySummonBox.ClosePopupShowRewardEvent());
        }

        private void OnFinishVideo()
        {
            GameEventSystem.Enable = true;
            EventDispatcherPortal.Dispatch(new FinishVideoRewardEvent());
            AddBonus();
        }

        /// <summary>
        /// Only the displayed amounts change, to twice each ItemValue (50 shows as 100); itemIdList
        /// keeps its original values.
        /// </summary>
        private void AddBonus()
        {
            var sizeData = itemIdList.Count;
            for (int i = 0; i < itemVisualSlot.Count; i++)
            {
                if (i < sizeData)
                    itemVisualSlot[i].ShowIcon(itemIdList[i].ItemId, 2 * itemIdList[i].ItemValue);
                itemVisualSlot[i].SetActive(i < sizeData);
            }
        }

        private void OnFailedVideo()
        {
            GameEventSystem.Enable = true;
        }

        private void OnSkipVideo()
        {
            GameEventSystem.Enable = true;
        }
    }
}
