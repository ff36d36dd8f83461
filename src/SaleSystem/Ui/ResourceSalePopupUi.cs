/*
 * Fills a sale popup with one card per item of eventData and shows a live countdown to the event's
 * end. RefreshUi reuses cards created earlier and adds any it lacks through TrashMan. It then
 * starts a coroutine that rewrites the remaining time once per second. SaleManager sets eventData
 * and calls RefreshUi one frame after activating the popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameEvent;
using GameEvent.Events;
using UnityEngine.UI;
using TMPro;
using UnityEngine;


namespace SaleSystem.Ui
{
    public class ResourceSalePopupUi : MonoBehaviour
    {
        [SerializeField]
        private RectTransform cardContainer;

        [SerializeField]
        private GameObject cardPrefab;

        [SerializeField]
        private Text textEventTime;

        [SerializeField]
        private Button btnClose;

        private List<ResourceSaleCardUi> listCardUi;

        public ResourceSaleEvent eventData;

        void Awake()
        {
            listCardUi = new List<ResourceSaleCardUi>();
            
            btnClose.onClick.AddListener(() =>
            {
                // Closing sends the same cover event that showed the popup, with its second
                // argument false instead of true.
                EventDispatcherPortal.ShowUIWithCoverEvent(transform.rectTransform(), false,
                    true, 230f);
            });
        }

        public void RefreshUi()
        {
            List<ResourceSaleItem> saleItems = eventData.ListSaleItem;
            int totalItem = saleItems.Count;

            List<ResourceSaleCardUi> addedCard = new List<ResourceSaleCardUi>();
            
            TrashMan.AddMissingItemToList(listCardUi.Count, totalItem, cardPrefab, cardContainer, out addedCard, new Vector3(0.7f, 0.7f, 0.7f));
            listCardUi.AddRange(addedCard);
            
            for (int i = 0; i < listCardUi.Count; i++)
            {
                // Surplus cards stay pooled but hidden; with 5 cards and 3 items, cards 3 and 4
                // are deactivated.
                listCardUi[i].gameObject.SetActive(i < totalItem);

                if (i < totalItem)
                {
                    listCardUi[i].itemData = saleItems[i];
                    listCardUi[i].Refresh();
                }
            }

            StartCoroutine(EventTimeHandler());
        }

        IEnumerator EventTimeHandler()
        {
            while (true)
            {
                if (eventData == null)
                {
                    yield return null;
                }
                
                long endTime = eventData.EventEndDate;
                var diffFromNow = endTime - System.DateTime.Now.Ticks;

                // Once the end time passes, StopAllCoroutines halts every coroutine on this
                // component, so this loop does not resume after its next yield.
                if (diffFromNow <= 0)
                {
                    StopAllCoroutines();
                }

                var t = TimeSpan.FromTicks(diffFromNow);
                // Only the Hours, Minutes and Seconds parts of the span are printed; for example,
                // 1h 5m 9s shows as 01h : 05m : 09s.
                var timeStr = string.Format("{0:D2}h : {1:D2}m : {2:D2}s",
                    t.Hours,
                    t.Minutes,
                    t.Seconds);

                textEventTime.text = string.Format("Event end:" + timeStr);

                yield return CommonStaticFields.WaitForSeconds(1.0f);
            }
        }
    }
}
