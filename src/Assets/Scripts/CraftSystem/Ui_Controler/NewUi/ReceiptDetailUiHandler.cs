/*
 * Shows the recipe picked in the craft list and performs the craft. A RewardIconClickEvent stores
 * the clicked entry and calls Refresh, which resolves an item recipe or a hero recipe from
 * CraftSystemDbManager. Refresh fills the name, icon, hero preview and craft button, then
 * RefreshReceipt draws the material slots and RefreshButtonCraft the gold and gem costs. The craft
 * button plays the effect and spends through InventoryManager or CraftSystemManager. It then
 * publishes RefreshPageEvent so the list and fragment counter redraw, and after two seconds opens
 * the reward or hero popup.
 */
using System.Collections.Generic;
using Assets.Scripts.Inventory.UIControler;
using Common.Utilities;
using CraftSystem.Manager;
using CraftSystem.Models;
using CraftSystem.Ui_Controler;
using Database;
using Extensions;
using GameEvent;
using GameEvent.Events;
using GameEvent.Events.Common;
using GameEvent.Events.Popup;
using GameEvent.Events.Reward;
using Hero.Manager;
using Hero.Models;
using Hero.UI_Controler;
using Inventory.LogicManger;
using Inventory.Models;
using Inventory.UIControler;
using Managers.Inventory;
using Scene_Main_Menu.Special_Shop.Data;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.CraftSystem.Ui_Controler.NewUi
{
    public class ReceiptDetailUiHandler : MonoBehaviour
    {
        [Space(10)] [SerializeField] private Text itemName;
        [SerializeField] private IconClickable mainItem;
        [SerializeField] private RectTransform materialContainer;
        [SerializeField] private Button btnCraft;
        [SerializeField] private GameObject effectObj;

        [Header("Craft Cost")] [Space(10)] [SerializeField]
        private GameObject goldGO;

        [SerializeField] private GameObject gemGO;
        [SerializeField] private Text goldText;
        [SerializeField] private Text gemText;
        [SerializeField] private RectTransform popupExchangeFragment;
        [SerializeField] private HeroVisualUIManager heroVisualUiManager;

        private CraftSystemDbManager craftDatabase;
        private ItemDatabaseManager itemDatabaseManager;
        private HeroDatabaseManager heroDatabaseManager;
        private InventoryManager inventoryManager;
        /// <summary>
        /// The last clicked list entry, with either Item set or a non-zero Hero id. Refresh
        /// dereferences it, so Refresh needs at least one click event to have arrived first.
        /// </summary>
        private RewardIconClickEvent currentItem;
        private List<IconClickable> matUiList;
        /// <summary>
        /// The recipe currently shown. The craft button, the cost widgets and OpenPopupExchange all
        /// act on this value.
        /// </summary>
        private Receipt receipt;

        private readonly CompositeDisposable disposable = new CompositeDisposable();

        private void Awake()
        {
            craftDatabase = Singleton<DatabaseManager>.Instance.CraftSystemDbManager;
            itemDatabaseManager = Singleton<DatabaseManager>.Instance.ItemDatabaseManager;
            heroDatabaseManager = Singleton<DatabaseManager>.Instance.HeroDatabaseManager;
            inventoryManager = Singleton<InventoryManager>.Instance;

            // One material slot per IconClickable child of materialContainer. That count caps how
            // many materials a recipe can display.
            matUiList = materialContainer.GetListComponent<IconClickable>();
            effectObj.SetActive(false);
            btnCraft.onClick.AddListener(BtnCraftClick);
        }

        private void OnEnable()
        {
            MessageBroker.Default.Receive<RewardIconClickEvent>()
                .Subscribe(OnItemClick)
                .AddTo(disposable);
        }

        private void OnItemClick(RewardIconClickEvent rewardIconClickEvent)
        {
            currentItem = rewardIconClickEvent;
            Refresh();
        }

        private void OnDisable()
        {
            disposable.Clear();
        }

        public void Refresh()
        {
            // Reset before the branches. If the entry carries neither an item nor a hero id, this
            // fresh HeroReceipt is what the material and cost refresh draw.
            receipt = new HeroReceipt();
            if (currentItem.Item != null)
            { 
                BaseItem item = itemDatabaseManager.GetItemById(currentItem.Item.ItemId);

                itemName.text = item.GetDisplayName();
                mainItem.ShowIcon(currentItem.Item);
                mainItem.SetActive(true);

                // Item recipes are looked up by item id, and hero recipes below by hero id.
                receipt = craftDatabase.ItemReceipts[currentItem.Item.ItemId];
                btnCraft.interactable =
                   inventoryManager.IsReceiptVail(receipt);

                // Item recipes show only the icon, so the hero preview is hidden.
                heroVisualUiManager.gameObject.SetActive(false);
            }
            else if (currentItem.Hero != 0)
            {
                // The hero is built at star 1, level 1 for the name and preview, matching the star
                // and level passed to ShowIcon below.
                BaseHero hero = heroDatabaseManager.GetHero(currentItem.Hero, 1, 1, null);
                bool isContainHero = Singleton<HeroManager>.Instance.IsContainHero(currentItem.Hero);
                
                itemName.text = hero.HeroName;
                mainItem.ShowIcon(currentItem.Hero, 1, 1);
                mainItem.SetActive(false);

                receipt = craftDatabase.HeroReceipts[currentItem.Hero];
                // A hero the player already owns can't be crafted again, even with enough
                // materials.
                btnCraft.interactable =
                   inventoryManager.IsReceiptVail(receipt) &&
                   !isContainHero;

                heroVisualUiManager.gameObject.SetActive(true);
                heroVisualUiManager.Hero = hero;
                heroVisualUiManager.OwnHero = false;

            }

            RefreshReceipt(receipt);
            RefreshButtonCraft();
        }

        public void OpenPopupExchange()
        {
            // Only valid while a hero recipe is shown, because the cast throws for an ItemReceipt.
            // The popup receives that hero recipe's fragment id.
            popupExchangeFragment.GetComponent<ExchangeFragmentPopup>().FragmentId = ((HeroReceipt) receipt).GetFragmentId();
            EventDispatcherPortal.ShowUIWithCoverEvent(popupExchangeFragment, true);
        }

        private void RefreshButtonCraft()
        {
            // Both cost widgets are hidden first, then each one whose resource type appears in
            // CraftCostList is shown. Other resource types are ignored, and a repeated type keeps
            // its last value.
            goldGO.SetActive(false);
            gemGO.SetActive(false);

            foreach (var cost in receipt.CraftCostList)
            {
                switch (cost.ResourceType)
                {
                    case PlayerResourceType.Gold:
                    {
                        goldGO.SetActive(true);
                        goldText.text = $"{cost.Value:N0}";
                        break;
                    }
                    case PlayerResourceType.Gem:
                    {
                        gemGO.SetActive(true);
                        gemText.text = $"{cost.Value:N0}";
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Shared game events stay disabled for the two seconds the craft effect plays and are
        /// re-enabled by the timer below, which runs on even if the panel is closed meanwhile.
        /// </summary>
        private void BtnCraftClick()
        {
            effectObj.SetActive(true);
            ParticleSystem particleSystem = effectObj.GetComponent<ParticleSystem>();
            particleSystem.Play();
            GameEventSystem.Enable = false;

            if (receipt is ItemReceipt itemReceipt)
            {
                inventoryManager.CraftItem(itemReceipt);
                // Added to disposable, which OnDisable clears, so closing the panel within two
                // seconds cancels this reward popup. ItemValue 1 means one crafted item.
                Observable.Timer(System.TimeSpan.FromSeconds(2))
                    .Subscribe(l =>
                    {
                        MessageBroker.Default.Publish(
                            new OpenPopupShowRewardV1Event(new ItemIdWithvalue()
                            {
                                ItemId = itemReceipt.ItemId,
                                ItemValue = 1
                            }));
                    }).AddTo(disposable);
            }
            else if (receipt is HeroReceipt heroReceipt)
            {
                // Ownership is checked again at click time. The early return undoes the effect and
                // the event lock, and skips both RefreshPageEvent and the material redraw.
                if (Singleton<HeroManager>.Instance.IsContainHero(heroReceipt.heroCraftId))
                {
                    MessageBroker.Default.Publish(new OpenMessagePopupEvent($"You owned this hero"));
                    effectObj.SetActive(false);
                    GameEventSystem.Enable = true;
                    return;
                }

                Singleton<CraftSystemManager>.Instance.SummonHero(heroReceipt);
                Observable.Timer(System.TimeSpan.FromSeconds(2))
                    .Subscribe(l =>
                    {
                        EventDispatcherPortal.Dispatch(new ShowPopupHero(heroReceipt.heroCraftId, 1, 1));
                    })
                    .AddTo(disposable);
            }

            // ReceiptListUiHandler and CraftSceneUiManager listen for this and redraw the list and
            // the fragment counter at once, before the two-second popup.
            MessageBroker.Default.Publish(new RefreshPageEvent());
            Observable.Timer(System.TimeSpan.FromSeconds(2))
                .Subscribe(l =>
                {
                    effectObj.SetActive(false);
                    effectObj.GetComponent<ParticleSystem>().Stop();
                    GameEventSystem.Enable = true;
                }).AddTo(this);
            // Redraws the material slots right away so the owned counts reflect what the craft
            // just used.
            RefreshReceipt(receipt);
        }

        public void RefreshReceipt(Receipt receipt)
        {
            //Material List
            List<ItemMaterial> matList = new List<ItemMaterial>();
            // Both recipe kinds carry a MaterialList. Any other Receipt subtype leaves the list
            // empty, which hides every slot.
            if (receipt is ItemReceipt itemReceipt)
            {
                matList = itemReceipt.MaterialList;
            }
            else if (receipt is HeroReceipt heroReceipt)
            {
                matList = heroReceipt.MaterialList;
            }

            int materialCount = matList.Count;
            for (int i = 0; i < matUiList.Count; i++)
            {
                if (i < materialCount)
                {
                    ItemMaterial mat = matList[i];
                    BaseItem item = inventoryManager.GetItem(mat.MaterialId);
                    // Materials the player doesn't hold come from the database entry with
                    // ItemValue set to 0, shown against the required MaterialValue, for example 0
                    // owned with 5 needed.
                    if (item == null)
                    {
                        item = itemDatabaseManager.GetItemById(mat.MaterialId);
                        item.ItemValue = 0;
                    }

                    matUiList[i].ShowMaterialIcon(item, mat.MaterialValue);
                }

                // Slots past the recipe's material count are hidden. With 3 materials and 6 slots,
                // slots 3 to 5 are turned off.
                matUiList[i].SetActive(i < materialCount);
            }
        }
    }
}
