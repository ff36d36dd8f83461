/*
 * Runs multi-select selling in the storage panel. Turning the sell toggle on switches StorageUi to
 * PickMultilItem and dispatches that state change. AddItem and RemoveItem then keep
 * SelectedItemList and the gold preview in step and announce exp-item changes. Sell sends the
 * whole list in one RequestSellItemListEvent, and cancel empties the selection and returns to
 * Normal. RefreshUi sets the controls for a given state, and Start depends on the toggle and
 * cancel button looked up in Awake.
 */
using System.Collections.Generic;
using Common.UI.Popup;
using Common.Utilities;
using Database.Socket;
using GameEvent;
using Inventory.UIControler.StoragePanel;
using Managers.Inventory;
using Models.Inventory;
using UniRx;
using UnityEngine;
using UnityEngine.UI;


namespace Inventory.UIControler
{
    public class PickMultiItem : MonoBehaviour
    {
        /// <summary>
        /// These are fetched from the _go objects in Awake instead of being serialized.
        /// </summary>
        private Toggle _toggleSell;
        private Button _btnCancel;
        private Button _btnSell;
        [SerializeField] private Text _textGold;
        [SerializeField] private GameObject _objectGold;
        [SerializeField] private GameObject _goBtnCancel;
        [SerializeField] private GameObject _goBtnSell;
        [SerializeField] private GameObject _goToogSell;

        [Space(10)]
        [SerializeField] private GameObject panelBulkRegistrationItem;
        [SerializeField] private Button btnBulkRegistrationItem;
        private StorageUi _storageUi;
        private EventDispatcher eventDispatcher;

        public List<Models.BaseItem> SelectedItemList = new List<Models.BaseItem>();

        /// <summary>
        /// Falls back to StorageUi.Instance on first access when nothing has been assigned.
        /// </summary>
        public StorageUi StorageUi
        {
            get
            {
                if (_storageUi == null)
                {
                    _storageUi = StorageUi.Instance;
                }

                return _storageUi;
            }
            set => _storageUi = value;
        }

        private void Awake()
        {
            _toggleSell = _goToogSell.GetComponent<Toggle>();
            _btnCancel = _goBtnCancel.GetComponent<Button>();
            _btnSell = _goBtnSell.GetComponent<Button>();
            eventDispatcher = Singleton<EventDispatcher>.Instance;
        }
        void Start()
        {
            _toggleSell.onValueChanged.AddListener(OnToggle);
            // This fires OnToggle(false) only if the toggle starts on, and that call hides the
            // sell, cancel and bulk buttons.
            _toggleSell.isOn = false;
            _btnCancel.onClick.AddListener(OnBtnCancelClicked);
        }

        public void OpenPopupBulkRegistrationItem()
        {
            panelBulkRegistrationItem.SetActive(true);
        }

        /// <summary>
        /// Swaps in a new list instead of clearing the old one, so a list already passed in a sell
        /// event keeps its items.
        /// </summary>
        public void Reset()
        {
            this.SelectedItemList = new List<Models.BaseItem>();
        }
        /// <summary>
        /// Merges selected items by ItemId. The first object for each id is kept, and its own
        /// ItemValue grows by one per further entry. For example, three entries of id 7 with
        /// ItemValue 1 become one item with ItemValue 3.
        /// </summary>
        public List<Models.BaseItem> GetListExpItem()
        {
            Dictionary<int, Models.BaseItem> dicItem = new Dictionary<int, Models.BaseItem>();
            foreach (var item in SelectedItemList)
            {
                if (!dicItem.ContainsKey(item.ItemId))
                {
                    dicItem[item.ItemId] = item;
                }
                else
                {
                    dicItem[item.ItemId].ItemValue++;
                }
            }
            return new List<Models.BaseItem>(dicItem.Values);
        }
        /// <summary>
        /// Returns one id per entry in selection order, with duplicates kept.
        /// </summary>
        public List<int> GetListIdItemSelected()
        {
            var result = new List<int>();
            for (var index = 0; index < SelectedItemList.Count; index++)
            {
                result.Add(SelectedItemList[index].ItemId);
            }
            return result;
        }
        public void AddItem(Models.BaseItem item, int page, int slotId)
        {
            // There is no duplicate check, so an item added twice counts twice in the gold
            // preview.
            SelectedItemList.Add(item);
            HandleTextGold();
            if (item is global::Models.Inventory.ExpItem)
            {
                Singleton<EventDispatcher>.Instance.Dispatch(new ExpItemListChangeEvent());
            }
        }

        public void RemoveItem(Models.BaseItem item, int page, int slotId)
        {
            // Removes the first entry with the same ItemId, which need not be this exact object.
            RemoveItem(item.ItemId);
            HandleTextGold();
            if (item is global::Models.Inventory.ExpItem)
            {
                Singleton<EventDispatcher>.Instance.Dispatch(new ExpItemListChangeEvent());
            }
        }

        private void RemoveItem(int itemId)
        {
            for (var i = 0; i < SelectedItemList.Count; i++)
            {
                if (SelectedItemList[i].ItemId == itemId)
                {
                    SelectedItemList.RemoveAt(i);
                    break;
                }
            }
        }

        private void OnToggle(bool isCheck)
        {
            if (isCheck)
            {
                // Only checking changes state. Unchecking just hides buttons, and the return to
                // Normal happens in OnBtnCancelClicked.
                StorageUi.CurrentState = StorageState.PickMultilItem;

                eventDispatcher.Dispatch(new GameEvent.Events.Inventory.ChangeStorageStateEvent(StorageState.PickMultilItem));
                HandleTextGold();
            }
            _goBtnSell.SetActive(isCheck);
            _goBtnCancel.SetActive(isCheck);
            btnBulkRegistrationItem.gameObject.SetActive(isCheck);
        }
        public void OnBtnCancelClicked()
        {
            // If the toggle was on, this fires OnToggle(false) and hides the buttons. That happens
            // before the list is reset and Normal is dispatched.
            _toggleSell.isOn = false;
            Reset();
            panelBulkRegistrationItem.SetActive(false);
            StorageUi.CurrentState = StorageState.Normal;
            eventDispatcher.Dispatch(new GameEvent.Events.Inventory.ChangeStorageStateEvent(StorageState.Normal));
        }

        public void OnBtnQuickSellClicked()
        {
            MessageBroker.Default.Publish(new OpenQuickSellPopup());
        }

        public void OnBtnSellClicked()
        {
            // An empty selection sends nothing. The list is passed by reference, and a later Reset
            // leaves it intact.
            if (SelectedItemList.Count > 0)
            {
                GameEvent.EventDispatcherPortal.Dispatch(new GameEvent.Events.Inventory.RequestSellItemListEvent(SelectedItemList));
            }
        }

        /// <summary>
        /// Upgrade, ClearSelectedItem and any other state leave the controls as they are.
        /// </summary>
        public void RefreshUi(StorageState state)
        {
            switch (state)
            {
                case StorageState.Normal:
                    _goToogSell.SetActive(true);
                    _toggleSell.isOn = false;
                    _goBtnCancel.SetActive(false);
                    _goBtnSell.SetActive(false);
                    break;
                case StorageState.PickMultilItem:
                    _goBtnSell.SetActive(true);
                    _goBtnCancel.SetActive(true);
                    _goToogSell.SetActive(false);
                    _textGold.text = "0";
                    break;
                case StorageState.LevelUp:
                    _goToogSell.SetActive(false);
                    _goBtnCancel.SetActive(false);
                    _goBtnSell.SetActive(false);
                    break;
                case StorageState.Upgrade:
                    break;
                case StorageState.ClearSelectedItem:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The preview sums SellPrice × ItemValue. For example, items at 150 × 2 and 40 × 1 give "+
        /// 340", with N0 adding group separators. Sell is clickable only while something is
        /// selected.
        /// </summary>
        void HandleTextGold()
        {
            if (SelectedItemList.Count > 0)
            {
                int value = 0;
                foreach (var item in SelectedItemList)
                {
                    value += (item.SellPrice * item.ItemValue);
                }
                _textGold.text = string.Format("+ {0:N0}", value);
                _btnSell.interactable = true;
            }
            else
            {
                _textGold.text = "0";
                _btnSell.interactable = false;
            }
        }
    }
}
