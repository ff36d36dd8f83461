/*
 * Runs the storage screen. Awake binds each slot button to its index, registers the instance and
 * subscribes to the dispatcher events and the quick-sell message, and OnDestroy undoes all of
 * these. Refresh reloads the sorted items into the slots; in the pick-several state a slot click
 * toggles its index and adds or removes that stack in the pick panel. A state change clears the
 * picks, and the sell events open their popups under a cover.
 */
using System.Collections.Generic;
using Assets.Scripts.Inventory.UIControler;
using Common.Utilities;
using Extensions;
using GameEvent;
using GameEvent.Events.Inventory;
using Inventory.UIControler.StoragePanel;
using Managers.Inventory;
using Popup;
using UniRx;
using UnityEngine;

namespace Inventory.UIControler
{
    /// <summary>
    /// Only PickMultilItem lets slot clicks pick stacks, and only Normal also resets the pick
    /// panel.
    /// </summary>
    public enum StorageState
    {
        Normal,
        PickMultilItem,
        LevelUp,
        Upgrade,
        ClearSelectedItem
    }

    public class ExpItemListChangeEvent
    {
    }

    /// <summary>
    /// The storage screen: the stored items in slots, picked one stack at a time while selling several, and the
    /// sell popups that its events ask for.
    /// </summary>
    public class StorageUi : MonoBehaviour
    {
        [SerializeField] private RectTransform itemContainer;
        [SerializeField] private PickMultiItem pickMultiItem;
        [SerializeField] private QuickSellPopup quickSellPopup;
        [SerializeField] private SellItemPopup sellItemPopup;

        private List<IconClickable> _slots;
        private List<Models.BaseItem> _items = new List<Models.BaseItem>();
        /// <summary>
        /// Holds slot indexes into _items, so it is cleared whenever _items is reloaded or the
        /// state changes.
        /// </summary>
        private readonly HashSet<int> _picked = new HashSet<int>();
        private EventDispatcher _eventDispatcher;
        private readonly CompositeDisposable _disposables = new CompositeDisposable();

        public static StorageUi Instance { get; private set; }

        public StorageState CurrentState { get; set; }

        private void Awake()
        {
            Instance = this;
            _slots = itemContainer.GetListComponent<IconClickable>();
            for (int i = 0; i < _slots.Count; i++)
            {
                // Copied on each pass so that each listener keeps its own index instead of the
                // loop variable's last value.
                int slot = i;
                _slots[i].Button.onClick.AddListener(() => OnSlotClicked(slot));
            }
            _eventDispatcher = Singleton<EventDispatcher>.Instance;
            _eventDispatcher.AddListener<RefreshInventory>(OnRefreshInventory);
            _eventDispatcher.AddListener<ChangeStorageStateEvent>(OnChangeState);
            _eventDispatcher.AddListener<RequestSellItemListEvent>(OnRequestSell);
            MessageBroker.Default.Receive<OpenQuickSellPopup>().Subscribe(OnOpenQuickSell).AddTo(_disposables);
        }

        private void OnEnable()
        {
            Refresh();
        }

        private void OnDestroy()
        {
            _disposables.Dispose();
            _eventDispatcher.RemoveListener<RefreshInventory>(OnRefreshInventory);
            _eventDispatcher.RemoveListener<ChangeStorageStateEvent>(OnChangeState);
            _eventDispatcher.RemoveListener<RequestSellItemListEvent>(OnRequestSell);
            // Cleared only while it still points here, so a newer instance that has already
            // registered is kept.
            if (Instance == this)
            {
                Instance = null;
            }
        }

        /// <summary>
        /// Shows the stored items, exp items first, then by star; the slots left over are hidden.
        /// </summary>
        public void Refresh()
        {
            _items = Singleton<InventoryManager>.Instance.SortItemByStar();
            _picked.Clear();
            for (int i = 0; i < _slots.Count; i++)
            {
                // With 3 items and 5 slots, slots 0 to 2 show an item with its count and slots 3
                // and 4 are hidden; items beyond the slot count are not shown.
                if (i < _items.Count)
                {
                    _slots[i].ShowIcon(_items[i], _items[i].ItemValue);
                }
                _slots[i].SetActive(i < _items.Count);
            }
        }

        private void OnSlotClicked(int slot)
        {
            if (CurrentState != StorageState.PickMultilItem)
            {
                return;
            }
            // Remove returns true when the slot was already picked, so one click unpicks it and
            // the next picks it again.
            if (_picked.Remove(slot))
            {
                pickMultiItem.RemoveItem(_items[slot], 0, slot);
            }
            else
            {
                _picked.Add(slot);
                pickMultiItem.AddItem(_items[slot], 0, slot);
            }
        }

        private void OnRefreshInventory(RefreshInventory @event)
        {
            // An inactive screen skips the reload, because OnEnable refreshes it when it is shown
            // again.
            if (gameObject.activeInHierarchy)
            {
                Refresh();
            }
        }

        private void OnChangeState(ChangeStorageStateEvent @event)
        {
            // Picks are dropped on every state change, but the pick panel is only reset when the
            // state returns to Normal.
            _picked.Clear();
            if (@event.State == StorageState.Normal)
            {
                pickMultiItem.Reset();
            }
            pickMultiItem.RefreshUi(@event.State);
        }

        private void OnRequestSell(RequestSellItemListEvent @event)
        {
            EventDispatcherPortal.ShowUIWithCoverEvent(sellItemPopup.transform.rectTransform(), true);
            // The sell request reaches the popup after the popup has been shown.
            sellItemPopup.SellItemEvent = @event;
        }

        private void OnOpenQuickSell(OpenQuickSellPopup @event)
        {
            EventDispatcherPortal.ShowUIWithCoverEvent(quickSellPopup.transform.rectTransform(), true);
        }
    }
}
