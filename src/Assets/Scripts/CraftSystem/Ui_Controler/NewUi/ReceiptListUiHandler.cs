/*
 * Pages through craft recipes in a fixed grid of ItemIconInCraft slots and keeps one slot
 * selected. The top tab picks hero recipes (0) or item recipes (1); for items, a star tab picks
 * the list from ReceiptFilterByStar. Paging buttons and tab callbacks reset the page and the
 * selection, then RefreshCurrentPage fills the slots and sets the buttons. One frame later it
 * clicks the selected slot so the detail panel follows. RefreshPageEvent redraws the page,
 * RewardIconClickEvent remembers the clicked slot, and IconRewardForcus clears the border of every
 * other slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Inventory.UIControler;
using Assets.Scripts.Inventory.UIControler.ItemUi;
using Common.UI;
using Common.Utilities;
using CraftSystem.Manager;
using CraftSystem.Models;
using Database;
using Extensions;
using GameEvent.Events.Common;
using Hero.Manager;
using Inventory.LogicManger;
using Inventory.UIControler;
using Managers.Inventory;
using UniRx;
using UnityEngine;
using UnityEngine.UI;


namespace Assets.Scripts.CraftSystem.Ui_Controler.NewUi
{
    public class ReceiptListUiHandler : MonoBehaviour
    {
        [SerializeField] private RectTransform receiptContaier;

        [SerializeField] private Button nextButton;
        [SerializeField] private Button prevButton;

        [SerializeField] private TabManager heroNItemTab;

        [SerializeField] private TabManager starTab;

        [SerializeField] private GameObject bottomBar;

        /// <summary>
        /// Set in Awake to the number of slot children, so the page size follows the prefab's slot
        /// count.
        /// </summary>
        private int maxReceiptPerPage = 0;
        private int currentPage = 0; //0 base
        /// <summary>
        /// Holds the star key into ReceiptFilterByStar, which is the star tab index plus 2. Start
        /// sets it to 2.
        /// </summary>
        private int currentStarTab = 0; //0 base
        /// <summary>
        /// 1 selects item recipes and 0 selects hero recipes. Start overwrites this initial 1 with
        /// 0.
        /// </summary>
        private int currentTopTab = 1;
        /// <summary>
        /// The slot index clicked one frame after each refresh. It survives RefreshPageEvent, so
        /// the same recipe stays selected after a craft, and resets to 0 on any page or tab change.
        /// </summary>
        private int currentSlotSelected = 0;

        private List<ItemIconInCraft> receiptUiList;
        private CraftSystemDbManager craftDatabase;
        private InventoryManager inventory;

        private readonly CompositeDisposable disposable = new CompositeDisposable();


        private void Awake()
        {
            craftDatabase = Singleton<DatabaseManager>.Instance.CraftSystemDbManager;
            // Groups the item recipes by star so ReceiptFilterByStar can be indexed later. This
            // has to happen before any refresh.
            craftDatabase.PrepareItemreceiptByStar();
            inventory = Singleton<InventoryManager>.Instance;
            
            receiptUiList = receiptContaier.GetListComponent<ItemIconInCraft>();
            maxReceiptPerPage = receiptUiList.Count;
        }

        private void OnEnable()
        {
            // Deferred a frame because OnEnable runs before Start, and Start sets the initial tab,
            // star and page that the refresh reads.
            Observable.TimerFrame(1).Subscribe((l => { RefreshCurrentPage(); })).AddTo(disposable);
            MessageBroker.Default.Receive<RefreshPageEvent>().Subscribe(@event =>
            {
                this.RefreshCurrentPage();
            }).AddTo(disposable);
            MessageBroker.Default.Receive<RewardIconClickEvent>().Subscribe((@event =>
            {
                currentSlotSelected = @event.itemSlot;
            })).AddTo(disposable);
            MessageBroker.Default.Receive<IconRewardForcus>()
                .Subscribe(OnItemForcus)
                .AddTo(disposable);
        }

        private void OnItemForcus(IconRewardForcus iconRewardForcus)
        {
            for (int i = 0; i < receiptUiList.Count; i++)
            {
                // Every slot other than the focused one loses its border. The focused slot is left
                // as it is.
                if (receiptUiList[i].slot != iconRewardForcus.slotId)
                {
                    receiptUiList[i].ClearBorder();
                }
            }
        }
            private void OnDisable()
        {
            disposable.Clear();
        }

            void Start()
        {
            this.currentTopTab = 0;
            this.currentPage = 0;
            this.currentStarTab = 2;

            InitTabManager();

            //Set Next prev event
            nextButton.onClick.AddListener((() =>
            {
                if (!IsLastPage())
                {
                    currentPage++;
                    currentSlotSelected = 0;
                    RefreshCurrentPage();
                }
            }));

            prevButton.onClick.AddListener((() =>
            {
                if (!IsFirstPage())
                {
                    currentPage--;
                    currentSlotSelected = 0;
                    RefreshCurrentPage();
                }
            }));
        }

        private void InitTabManager()
        {
            heroNItemTab.SetCallBack(0, () =>
            {
                currentTopTab = 0;
                currentPage = 0;
                currentSlotSelected = 0;
                RefreshCurrentPage();
            });
            heroNItemTab.SetCallBack(1, () =>
            {
                currentTopTab = 1;
                currentPage = 0;
                currentSlotSelected = 0;
                RefreshCurrentPage();
            });

            // The five star tabs map to star keys 2 to 6. The local star copies i so each callback
            // keeps its own value.
            for (int i = 0; i < 5; i++)
            {
                int star = i;
                starTab.SetCallBack(i, () =>
                {
                    currentStarTab = star + 2;
                    currentPage = 0;
                    currentSlotSelected = 0;
                    RefreshCurrentPage();
                });
            }
        }

        private bool IsFirstPage()
        {
            return currentPage == 0;
        }

        private bool IsLastPage()
        {
            // The page count comes from the same list that RefreshCurrentPage shows for the
            // current tab.
            if (this.currentTopTab == 1)
            {
                int listLength = this.craftDatabase.ReceiptFilterByStar[this.currentStarTab].Count;
                // With 8 slots and 19 recipes, page 2 gives (2+1)*8 = 24 >= 19, so it is last.
                // Page 1 gives 16 < 19, so it is not.
                return (this.currentPage + 1) * maxReceiptPerPage >= listLength;
            }
            else
            {
                var listLength = this.craftDatabase.HeroReceipts.Count;
                return (this.currentPage + 1) * maxReceiptPerPage >= listLength;
            }
        }

        public void RefreshCurrentPage()
        {
            // The star tabs and the bottom bar appear only on the item tab.
            bottomBar.SetActive(this.currentTopTab == 1);
            starTab.gameObject.SetActive(this.currentTopTab == 1);
            nextButton.interactable = !IsLastPage();
            prevButton.interactable = !IsFirstPage();

            if (currentTopTab == 1)
            {
                var list = this.craftDatabase.ReceiptFilterByStar[this.currentStarTab];
                int listLength = list.Count;

                int startIndex = this.currentPage * this.maxReceiptPerPage;
                if (startIndex < listLength)
                {
                    // This takes everything from startIndex to the end, but the loop stops at
                    // maxReceiptPerPage, so only one page is drawn. With 8 slots, 19 recipes and
                    // page 2, startIndex is 16 and length is 3, which leaves slots 3 to 7 hidden.
                    int length = listLength - startIndex;
                    var subList = list.GetRange(startIndex, length);

                    for (int i = 0; i < maxReceiptPerPage; i++)
                    {
                        if (i < length)
                        {
                            receiptUiList[i].ShowIcon(subList[i].ItemId);
                            receiptUiList[i].notifiObj.SetActive(inventory.IsReceiptVail(subList[i]));
                            // The slot number is page-relative, matching the index kept in
                            // currentSlotSelected.
                            receiptUiList[i].slot = i;
                        }

                        receiptUiList[i].SetActive(i < length);
                    }

                    // Clicks the selected slot one frame after the slots are filled, so the
                    // selection is reapplied to the new page contents.
                    Observable.TimerFrame(1)
                        .Subscribe(l => { receiptUiList[currentSlotSelected].OnItemClick(); })
                        .AddTo(disposable);
                }
                else
                {
                    // When the star list is shorter than the page start, every slot is hidden and
                    // no slot is clicked.
                    receiptUiList.ForEach(slot => slot.SetActive(false));
                }
            }
            else
            {
                // Hero recipes are taken in the collection's enumeration order and copied into a
                // list so GetRange can page them.
                var list = this.craftDatabase.HeroReceipts.Values.ToList();
                int listLength = list.Count;

                int startIndex = this.currentPage * this.maxReceiptPerPage;
                var heroManager = Singleton<HeroManager>.Instance;
                if (startIndex < listLength)
                {
                    int length = listLength - startIndex;
                    var subList = list.GetRange(startIndex, length);

                    for (int i = 0; i < maxReceiptPerPage; i++)
                    {
                        if (i < length)
                        {
                            receiptUiList[i].ShowHeroIcon(subList[i].heroCraftId, 1, 1,
                                subList[i].GetFragmentNeeded());
                            // For heroes, the notification also needs the hero to be unowned,
                            // matching the craft button rule in ReceiptDetailUiHandler.
                            receiptUiList[i].notifiObj.SetActive(inventory.IsReceiptVail(subList[i]) &&
                                                                 !heroManager.IsContainHero(subList[i].heroCraftId));
                            receiptUiList[i].slot = i;
                        }

                        receiptUiList[i].SetActive(i < length);
                    }

                    Observable.TimerFrame(1)
                        .Subscribe(l => { receiptUiList[currentSlotSelected].OnItemClick(); })
                        .AddTo(disposable);
                }
            }
        }
    }
}
