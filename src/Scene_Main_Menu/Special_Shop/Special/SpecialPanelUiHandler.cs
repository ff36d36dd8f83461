/*
 * Lists every pack from the serialized pack data as a card and gives each card its purchase count
 * from player resources. Awake collects the cards already under the container and delays the first
 * Refresh by one frame. Refresh spawns cards for any shortfall and then redraws them.
 * RefreshBuyCount only redraws, so it needs Refresh to have run first, both for the card count and
 * for playerResources.
 */
using System.Collections.Generic;
using GameEvent.Events.Popup;
using Scene_Main_Menu.Special_Shop.Data;
using UniRx;
using UnityEngine;
using UnityEngine.Purchasing;
using Common.Utilities;
using Database;
using Extensions;
using GameEvent.Events;
using UIControlder;

namespace Scene_Main_Menu.Special_Shop.Special
{
    public class SpecialPanelUiHandler : MonoBehaviour
    {
        [SerializeField] private SpecialItemData data;

        [SerializeField] private RectTransform container;
        [SerializeField] private GameObject itemPrefab;
        [SerializeField] private UpdateScrollSize updateScrollSize;
        PlayerData.PlayerResources playerResources;

        private List<SpecialItemUiHandler> itemUiList = new List<SpecialItemUiHandler>();

        void Awake()
        {
            itemUiList = container.GetListComponent<SpecialItemUiHandler>();
            // AddTo ties the one-frame timer to this component, so if the panel is destroyed
            // within that frame it never refreshes.
            Observable.TimerFrame(1).Subscribe(l => { Refresh(); }).AddTo(this);
        }    

        void Refresh()
        {
            playerResources = Singleton<DatabaseManager>.Instance.PlayerDatabaseManager.PlayerResources;
            var listPack = data.PackList;
            var newCount = listPack.Count;
            var oldCount = itemUiList.Count;

            // When there are more packs than cards, only the shortfall is spawned: 2 cards and 5
            // packs adds 3. Otherwise every existing card goes through Clear.
            if (newCount > oldCount)
            {
                for (int i = 0, j = newCount - oldCount; i < j; i++)
                {
                    itemUiList.Add(AddUiItem());
                }
            }
            else
            {
                Clear();
            }

            // Card i always shows pack i, and cards beyond newCount are left untouched.
            for (var i = 0; i < newCount; i++)
            {
                itemUiList[i].Refresh(listPack[i], playerResources.GetPackageBuyCount(listPack[i].packId));
            }
            updateScrollSize.UpdateHorizontalLayout();
        }

        public void RefreshBuyCount()
        {
            // Requires itemUiList to hold at least as many cards as PackList has packs, which
            // Refresh ensures.
            for (var i = 0; i < data.PackList.Count; i++)
            {
                itemUiList[i].Refresh(data.PackList[i], playerResources.GetPackageBuyCount(data.PackList[i].packId));
            }
        }
        private void Clear()
        {
            for (int i = 0; i < itemUiList.Count; i++)
            {
                itemUiList[i].gameObject.SetActive(false);
            }
        }


        private SpecialItemUiHandler AddUiItem()
        {
            // Cards come from the TrashMan pool. Each is placed under the container with its
            // transform reset and its scale set to one.
            var gameObject = TrashMan.spawn(itemPrefab);
            var rect = gameObject.transform.rectTransform();
            rect.SetParentAndResetTransform(container);
            rect.localScale = Vector3.one;
            return gameObject.GetComponent<SpecialItemUiHandler>();
        }
    }
}
