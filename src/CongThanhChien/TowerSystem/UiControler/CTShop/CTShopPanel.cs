/*
 * Runs the CongThanhChien shop window. It keeps slot views sized to the current shop data, opens a
 * confirmation popup when a slot is clicked, and shows a live countdown to the next shop reset.
 * Awake gathers the existing slots under the container. OnEnable subscribes to slot-click and
 * shop-refresh messages, redraws, and restarts the countdown coroutine; OnDisable clears the
 * subscriptions and stops the countdown. Refresh lazily fetches CTManager, which
 * OnButtonForceRefreshClicked uses without fetching, so the panel must have been enabled once
 * before that button works.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common.Managers.Inventory;
using Common.UI;
using Common.UI.Popup;
using Common.Utilities;
using CommonComponents.Managers;
using Database;
using Extensions;
using CongThanhChien.TowerSystem.Models;
using GameEvent;
using GameEvent.Events.Popup;
using Inventory.LogicManger;
using Inventory.Models;
using Inventory.UIControler;
using Managers.Inventory;
using UnityEngine.Events;
using UIControlder;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace CongThanhChien.TowerSystem.UiControler.CTShop
{
    public class CTShopPanel : MonoBehaviour
    {
        [SerializeField] private RectTransform   shopItemContainer;
        [SerializeField] private GameObject      shopItemPrefab;
        [SerializeField] private UpdateScrollSize updateScrollSize;
        [Space(10)] 
        [SerializeField] private Button                  btnForceRefreshShop;
        [SerializeField] private ShowResourceValue       forceRefreshValue;
        
        [SerializeField] private Text                    refreshTimeLeftText;
        [SerializeField] private Text                    timeLeftText;
        [SerializeField] private Text                    timeResetMessage;

        [Space(10)] 
        [SerializeField] private CTShopConfirmPopup popupConfirm;
        
        private CompositeDisposable disposable;
        private CTManager            ctManager;
        private List<CTShopItem>     shopItem;
        private IEnumerator          timeCountDown;
        
        private void Awake()
        {
            disposable   = new CompositeDisposable();
            shopItem     = shopItemContainer.GetListComponent<CTShopItem>();
            
            // Falls back to an empty list so InitItemVisual can create every slot from the prefab.
            if(shopItem == null)
            {
                shopItem = new List<CTShopItem>();
            }
        }

        private void OnEnable()
        {
            MessageBroker.Default.Receive<CTEventShopItemClicked>().Subscribe(OnItemShopClicked)
                         .AddTo(disposable);
            MessageBroker.Default.Receive<CTEventShopRefresh>().Subscribe(OnShopRefresh)
                         .AddTo(disposable);

            Refresh();

            // Stops any previous countdown before starting a new one so only one coroutine writes
            // the timer text.
            if(timeCountDown != null)
            {
                StopCoroutine(timeCountDown);
            }

            timeCountDown = CooldownReset();
            StartCoroutine(timeCountDown);
        }

        private void OnShopRefresh(CTEventShopRefresh ctEventShopRefresh)
        {
            Refresh();
        }

        private void OnDisable()
        {
            disposable.Clear();

            if(timeCountDown != null)
            {
                StopCoroutine(timeCountDown);
            }
        }

        #region Observe

        private void OnItemShopClicked(CTEventShopItemClicked @event)
        {
            // The popup is shown first and filled one frame later; the timer is tied to
            // disposable, so disabling the panel within that frame cancels the fill.
            EventDispatcherPortal.ShowUIWithCoverEvent(popupConfirm.rectTransform(), true, true, 230);
            Observable.TimerFrame(1).Subscribe(l =>
            {
                popupConfirm.Refresh(@event.ItemData.Item, @event.ItemData.Price);
                // The confirm callback is added on every open and removed when the popup closes,
                // so a later open does not also buy the slot shown before.
                popupConfirm.AddConfirmClickEvent(@event.actionOnConfirm);
                popupConfirm.AddActionOnClosePopup(() =>
                {
                    popupConfirm.BtnConfirm.onClick.RemoveListener(@event.actionOnConfirm);
                });
            }).AddTo(disposable);
        }

        #endregion

        #region Private

        /// <summary>
        /// Create missing shop item in case shop item count less than shop data count.
        /// </summary>
        private void InitItemVisual(int dataCount = 0)
        {
            var currentItemCount = shopItem.Count;
            if(dataCount > currentItemCount)
            {
                TrashMan.AddMissingItemToList(currentItemCount, dataCount,
                                                  shopItemPrefab, shopItemContainer, out List<CTShopItem> newHeroUiItemList,
                                                  Vector3.one);

                shopItem.AddRange(newHeroUiItemList);
            }

            // Every slot is renumbered to its index, including existing ones, so slotId matches
            // the data index Refresh gives it.
            for(var i = 0; i < shopItem.Count; i++)
            {
                shopItem[i].slotId = i;
            }
        }

        private void Refresh()
        {
            if(ctManager == null)
            {
                ctManager = Singleton<CTManager>.Instance;
            }
            var shopItemData = ctManager.GetCurrentShopItem();
            var shopItemDataCount = shopItemData.Count;
            var itemBuyCountList = ctManager.GetCurrentItemBuyCount();
            
            InitItemVisual(shopItemDataCount);
            // Slots beyond the data count are hidden rather than destroyed and can be reused on a
            // later refresh.
            for(var i = 0; i < shopItem.Count; i++)
            {
                shopItem[i].SetActive(i < shopItemDataCount);
                if(i < shopItemDataCount)
                {
                    shopItem[i].SetData(shopItemData[i]);
                    shopItem[i].Refresh();
                    // itemBuyCountList is read at the same index as the shop data, so it needs at
                    // least as many entries; a count of 1 or more marks the slot sold.
                    shopItem[i].SetSoldMask(itemBuyCountList[i] >= 1);
                    
                }
            }

            // The scroll size is recalculated one frame after the slots are toggled, and the timer
            // is dropped if the panel is disabled first.
            Observable.TimerFrame(1).Subscribe(l => { updateScrollSize.UpdateSizeHorizontalLayout(); }).AddTo(disposable);
            
            // The force-refresh button is usable only while the remaining refresh count is above
            // zero, and the label shows that count over the maximum, such as 2/5.
            btnForceRefreshShop.interactable = ctManager.GetCurrentRefreshTime() > 0;
            forceRefreshValue.SetValue(ctManager.GetDatabase().RefreshShopValue);
            refreshTimeLeftText.text = $"{ctManager.GetCurrentRefreshTime()}/{ctManager.GetDatabase().MaximumShopRefreshTime}";
        }

        private IEnumerator CooldownReset()
        {
            // Waits one frame before the first update.
            yield return null;

            while(true)
            {
                var currentTime = DateTime.Now.Ticks;
                var nextTimeReset = Singleton<CTManager>.Instance.GetNextTimeShopReset();
                // DateTime.Now.Ticks is subtracted directly from GetNextTimeShopReset, so that
                // value must be in local-time ticks for the countdown to be right.
                var diff  = nextTimeReset - currentTime;

                if(diff > 0)
                {
                    var tsp         = TimeSpan.FromTicks(diff);
                    // Hours are counted in the minutes, so a remaining time of 1h 05m 09s is
                    // displayed as "65m : 09s".
                    var displayStr = string.Format("{0:D2}m : {1:D2}s", (int)tsp.TotalMinutes, tsp.Seconds);
                    timeLeftText.text = ($"{displayStr}");
                }
                else
                {
                    // Once the reset time has passed the label is blanked, but the loop keeps
                    // running and shows a new countdown as soon as CTManager reports a later reset
                    // time.
                    timeLeftText.text = string.Empty;
                }

                // Updates once per second until the coroutine is stopped.
                yield return CommonStaticFields.WaitForSeconds(1);
            }
        }
        #endregion


        public void OnButtonForceRefreshClicked()
        {
            ctManager.OnForceRefreshShop();
        } 

        public void Close()
        {
            EventDispatcherPortal.ShowUIWithCoverEvent(transform.rectTransform(), false, true, 230);
        }
    }
}
