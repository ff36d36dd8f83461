/*
 * A popup that sells items in bulk by star rating. Init finds the toggles under container and
 * records each toggle's value in toggleState by index. Confirm asks InventoryManager for matching
 * items, optionally including exp items, and dispatches one sell request. Closing dispatches
 * RefreshInventory.
 */
using Common.UI.Popup;
using Common.Utilities;
using Extensions;
using GameEvent;
using GameEvent.Events.Inventory;
using Managers.Inventory;
using Models.Inventory;
using System.Collections.Generic;
using UI.Main;
using UI.Main.Storage;
using UI.Popup;
using UnityEngine;
using UnityEngine.UI;

namespace Inventory.UIControler.StoragePanel
{
    public class OpenQuickSellPopup
    {

    }
    public class QuickSellPopup : BasePopupUi
    {
        [SerializeField] private RectTransform container;
        [SerializeField] private Toggle sellExpItemToggle;
        private List<Toggle> toggles;
        bool[] toggleState;

        protected override void Init()
        {
            base.Init();
            toggles = container.GetListComponent<Toggle>();
            // Six entries, and each toggle writes the entry at its own index.
            toggleState = new bool[6];
            for (int i = 0; i < toggles.Count; i++)
            {
                // Copied so each listener keeps its own index instead of the loop variable's final
                // value.
                int index = i;
                toggles[i].onValueChanged.AddListener((res) =>
                {
                    toggleState[index] = res;
                });
            }          
        }

        protected override void OnConfirmClicked()
        {
            List<Models.BaseItem> itemList = Managers.Inventory.InventoryManager.Instance.GetListItemByStar(toggleState,sellExpItemToggle.isOn);
            // An empty result sends no request, but the popup still runs its base confirm.
            if (itemList.Count>0)
            {
                GameEvent.EventDispatcherPortal.Dispatch(new RequestSellItemListEvent(itemList));
            }
            base.OnConfirmClicked();
        }

        protected override void OnCloseClick()
        {
            Singleton<EventDispatcher>.Instance.Dispatch(new RefreshInventory());
            base.OnCloseClick();
        }
    }
}
