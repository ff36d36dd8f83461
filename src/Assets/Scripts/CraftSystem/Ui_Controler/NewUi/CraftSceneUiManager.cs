/*
 * Coordinates the craft scene's shared popups and its hero fragment counter. On enable it
 * subscribes to ItemClickEvent and RefreshPageEvent on the global MessageBroker, maps the back
 * press to the back button, and shows the current fragment count. A click event opens either the
 * material popup or the item detail popup, fills it one frame after activation, and registers a
 * back-press action for that popup. OnDisable clears every subscription, including popup updates
 * still waiting for their frame.
 */
using Assets.Scripts.Inventory.UIControler;
using Common.Utilities;
using Database;
using GameEvent;
using GameEvent.Events;
using Inventory.UIControler;
using Managers.Inventory;
using Scene_Main_Menu.Collection_System.Scripts.ItemCollection;
using Scene_Main_Menu.Special_Shop.Data;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.CraftSystem.Ui_Controler.NewUi
{
    public class CraftSceneUiManager : MonoBehaviour
    {
        [SerializeField] private Button btnBack;
        [SerializeField] private RectTransform popupItemDetail;
        [SerializeField] private RectTransform popupMaterialDetail;
        [SerializeField] private PopupItemDetailInCollection popupItem;
        [SerializeField] private Text heroFragValue;

        private ItemDetailPopup itemDetail;
        private ItemCollectionDatabase itemCollectionDatabase;

        /// <summary>
        /// Holds the broker subscriptions and the one-frame timers. It is cleared, not disposed, in
        /// OnDisable, so the same instance takes new subscriptions on the next OnEnable.
        /// </summary>
        private readonly CompositeDisposable disposable = new CompositeDisposable();

        private void Awake()
        {
            itemCollectionDatabase = Singleton<DatabaseManager>.Instance.ItemDatabaseManager.ItemCollectionDatabase;
            itemDetail = popupItemDetail.GetComponent<ItemDetailPopup>();
        }

        private void OnEnable()
        {
            MessageBroker.Default.Receive<ItemClickEvent>()
                .Subscribe(OnItemClicked)
                .AddTo(disposable);

            // ReceiptDetailUiHandler publishes this after each craft, which keeps the counter in
            // step with the inventory.
            MessageBroker.Default.Receive<RefreshPageEvent>().Subscribe(@event => { RefreshHeroFragmentValue(); })
                .AddTo(disposable);

            ApplicationHandler.AddBackPressListenner(() => { btnBack.onClick.Invoke(); }, btnBack.gameObject);

            RefreshHeroFragmentValue();
        }

        private void RefreshHeroFragmentValue()
        {
            var inventory = Singleton<InventoryManager>.Instance;
            // N0 adds group separators and drops decimals, so 12345 shows as 12,345 in an English
            // culture.
            heroFragValue.text = $"{inventory.GetHeroFragementValue():N0}";
        }


        private void OnItemClicked(ItemClickEvent @event)
        {
            if (@event.Type == ActionType.ShowPopupMaterial)
            {
                popupMaterialDetail.gameObject.SetActive(true);
                popupItem.item = @event.Item;
                popupItem.itemCollectionData = itemCollectionDatabase.GetData(@event.Item.ItemId);

                // RefreshUi runs one frame after SetActive(true), when the item and collection
                // data set above are already in place. Closing the scene first clears this timer.
                Observable.TimerFrame(1)
                    .Subscribe(l => { popupItem.RefreshUi(); })
                    .AddTo(disposable);

                EventDispatcherPortal.ShowUIWithCoverEvent(popupMaterialDetail, true);
                // Registers a back-press action keyed to the popup's GameObject that hides the
                // popup through the same cover event used to show it.
                ApplicationHandler.AddBackPressListenner(
                    () => { EventDispatcherPortal.ShowUIWithCoverEvent(popupMaterialDetail, false); },
                    popupMaterialDetail.gameObject);
            }
            else if (@event.Type == ActionType.ShowPopupItemDetail)
            {
                popupItemDetail.gameObject.SetActive(true);

                // Here the Item assignment itself waits a frame. In the material popup the data is
                // set at once and only the refresh is deferred.
                Observable.TimerFrame(1)
                    .Subscribe(l => { itemDetail.Item = @event.Item; })
                    .AddTo(disposable);

                EventDispatcherPortal.ShowUIWithCoverEvent(popupItemDetail, true);
                ApplicationHandler.AddBackPressListenner(
                    () => { itemDetail.Hide(); },
                    popupItemDetail.gameObject);
            }
        }

        private void OnDisable()
        {
            disposable.Clear();
        }
    }
}
