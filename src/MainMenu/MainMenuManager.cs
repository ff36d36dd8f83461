/*
 * Shows one main-menu canvas at a time, chosen by the ScreenMainMenu value in currentScreen, and
 * keeps a back stack of earlier screens in stackScreen. Both are static, so they outlive this
 * component, and Awake redisplays the stored screen when a new instance starts. Each LoadScreen
 * method records the screen it leaves, sets currentScreen, and dispatches a LoadingScreenEvent
 * whose callback runs actOnLoad and then ShowScreen. The visible canvas therefore changes only
 * when that callback runs, not when the method returns. ShowMainMenuScreenHandler routes
 * dispatcher requests to those methods, and BackToLastScreen pops the stack to return.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.GameEvent.Events.Common;
using Assets.Scripts.GameEvent.Events.HeroShop;
using Assets.Scripts.GameEvent.Events.Quest.LuckyBoxEvents;
using Common.Utilities;
using CraftSystem;
using CraftSystem.Manager;
using Database;
using GameEvent;
using GameEvent.Events.Common;
using GameEvent.Events.Creep;
using GameEvent.Events.Popup;
using LuckySummon;
using MainMenu;
using Popup.GameTutorial;
using Popup.GameTutorial.Data;
using Scene_Main_Menu._Summon;
using Scene_Main_Menu.Tutorial;
using SiegeSystem.Services;
using UI.Newbie.Data;
using UI.Summon;
using UniRx;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using Assets.Scripts.Arena_System.Logic;

/// <summary>
/// Each value except None selects one canvas field of MainMenuManager in ShowScreen; None leaves
/// the current canvas in place.
/// </summary>
public enum ScreenMainMenu
{
    None,
    Village,
    Maps,
    Inventory,
    Summon,
    Creep,
    Boss,
    ShopHero,
    Shop,
    Craft,
    Collection,
    Tower,
    Arena,
    ArenaShop,
    CongThanh,
    CtTowerUpgrade,
    ModePickerPopup
}

namespace MainMenu
{
    public class MainMenuManager : MonoBehaviour
    {
        public GameObject mapCanvas;
        public GameObject villageCanvas;
        public GameObject inventoryScene;
        public GameObject summonCanvas;
        public GameObject creepCanvas;
        public GameObject canvasUIVillage;
        public GameObject canvasBoss;
        public GameObject canvasShop;
        public GameObject canvasHeroShop;
        public GameObject canvasCraft;
        public GameObject canvasCollection;
        public GameObject canvasTower;
        public GameObject canvasArena;
        public GameObject canvasArenaShop;
        public GameObject canvasCongThanh;
        public GameObject canvasCtTowerUpgrade;
        public GameObject popupModePicker;

        /// <summary>
        /// Static so the screen survives this component being destroyed and created again; Awake
        /// shows whatever value it holds, and ReInitDataEvent resets it to Village.
        /// </summary>
        public static ScreenMainMenu currentScreen = ScreenMainMenu.Village;
        /// <summary>
        /// Back stack of screens left by the LoadScreen methods, popped by BackToLastScreen; being
        /// static, every instance shares it.
        /// </summary>
        private static Stack<ScreenMainMenu> stackScreen = new Stack<ScreenMainMenu>();
        GameEvent.EventDispatcher eventDispatcher;
        /// <summary>
        /// The canvas now shown; ShowScreen hides it before picking the next one.
        /// </summary>
        private GameObject currentScene;
        /// <summary>
        /// One-shot callback taken from a ShowMainMenuScreenEvent; the load callbacks invoke it
        /// just before ShowScreen, which clears it.
        /// </summary>
        private Action actOnLoad;
        /// <summary>
        /// Passed as the second LoadingScreenEvent argument by the shop, hero shop and craft
        /// loaders; only OnOpenHeroShop sets it.
        /// </summary>
        private Action actionOnLoadComplete;
        private static Action<long> dev;

        void Awake()
        {
            // The dispatcher has to be assigned before ShowScreen runs, because the Shop case
            // dispatches through it.
            eventDispatcher = Singleton<GameEvent.EventDispatcher>.Instance;
            // Redisplays the stored currentScreen at once, without a loading screen.
            ShowScreen();
            eventDispatcher.AddListener<ShowMainMenuScreenEvent>(ShowMainMenuScreenHandler);
            eventDispatcher.AddListener<ReInitDataEvent>(HandleOnReInitDataEvent);
            eventDispatcher.AddListener<BackToLastMenuScreenEvent>(HandleOnBackToLastMenuScreen);

            // AddTo(this) ties this subscription to the component's lifetime, so OnDestroy only
            // removes the dispatcher listeners.
            UniRx.MessageBroker.Default.Receive<OpenHeroShopEvent>().Subscribe(OnOpenHeroShop).AddTo(this);
        }

        private void HandleOnReInitDataEvent(ReInitDataEvent @event)
        {
            // Only the stored value changes; nothing is shown until the next ShowScreen, and the
            // back stack keeps its entries.
            currentScreen = ScreenMainMenu.Village;
        }

        private void HandleOnBackToLastMenuScreen(BackToLastMenuScreenEvent @event)
        {
            BackToLastScreen();
        }

        private void OnOpenHeroShop(OpenHeroShopEvent openHeroShopEvent)
        {
            // Cleared when it runs, so a later plain LoadScreenShop, LoadScreenHeroShop or
            // LoadScreenCraft does not reopen this tab.
            actionOnLoadComplete = () =>
            {
                actionOnLoadComplete = null;
                Observable.TimerFrame(1).Subscribe(l =>
                {
                    UniRx.MessageBroker.Default.Publish(new OpenSpecialShopTabEvent(openHeroShopEvent.tabIndex));
                });
            };

            // LoadScreenShop reads actionOnLoadComplete when it dispatches, so the callback has to
            // be set before this call.
            LoadScreenShop();
        }

        void OnEnable()
        {
            // Runs every time the component is enabled, not only on first start.
            GameSingleton.Instance.CloudDataManager.CheckForAutoBackup();
        }

        void OnDestroy()
        {
            if (eventDispatcher != null)
            {
                eventDispatcher.RemoveListener<ShowMainMenuScreenEvent>(ShowMainMenuScreenHandler);
                eventDispatcher.RemoveListener<ReInitDataEvent>(HandleOnReInitDataEvent);
                eventDispatcher.RemoveListener<BackToLastMenuScreenEvent>(HandleOnBackToLastMenuScreen);
            }
        }

        void ShowMainMenuScreenHandler(ShowMainMenuScreenEvent @event)
        {
            // Stored before the load call so the load callback can invoke it; for None nothing
            // loads and it stays stored until the next ShowScreen.
            actOnLoad = @event.actOnSwitchScreen;
            switch (@event.screen)
            {
                case ScreenMainMenu.None:
                    break;
                case ScreenMainMenu.Village:
                    LoadScreenVillage();
                    break;
                case ScreenMainMenu.Maps:
                    LoadScreenMap();
                    break;
                case ScreenMainMenu.Inventory:
                    LoadScreenInventory();
                    break;
                case ScreenMainMenu.Summon:
                    LoadScreenSummon();
                    break;
                case ScreenMainMenu.Creep:
                    LoadScreenCreep();
                    break;
                case ScreenMainMenu.Boss:
                    LoadScreenBoss();
                    break;
                case ScreenMainMenu.ShopHero:
                    LoadScreenHeroShop();
                    break;
                case ScreenMainMenu.Shop:
                    LoadScreenShop();
                    break;
                case ScreenMainMenu.Craft:
                    LoadScreenCraft();
                    break;
                case ScreenMainMenu.Collection:
                    LoadScreenCollection();
                    break;
                case ScreenMainMenu.Tower:
                    LoadScreenTower();
                    break;
                case ScreenMainMenu.Arena:
                    // The click is logged before LoadScreenArena checks entry conditions, so it is
                    // recorded even when the arena does not open.
                    AnalyticsManager.LogButtonClick(ButtonName.Arena);
                    LoadScreenArena();
                    break;
                case ScreenMainMenu.ArenaShop:
                    LoadScreenArenaShop();
                    break;
                case ScreenMainMenu.CongThanh:
                    LoadScreenCongThanh();
                    break;
                case ScreenMainMenu.CtTowerUpgrade:
                    LoadScreenCtTowerUpgrade();
                    break;
                case ScreenMainMenu.ModePickerPopup:
                    ShowModePickerPopup();
                    break;
            }
        }

        private void ShowScreen()
        {
            // Clearing here makes actOnLoad one-shot, since the load callbacks invoke it right
            // before calling this method.
            actOnLoad = null;
            if (currentScene != null)
            {
                // Hiding the old canvas first keeps a single canvas active.
                currentScene.SetActive(false);
            }

            switch (currentScreen)
            {
                case ScreenMainMenu.Village:
                    // Village, Maps and Boss refresh free-chest and craftable-item state and
                    // publish CheckCreepLevelup each time they are shown.
                    Singleton<LuckyBoxColdDownTimeData>.Instance.CheckFreeChest();
                    Singleton<CraftSystemManager>.Instance.CheckCraftableItem();
                    currentScene = villageCanvas;
                    // Only Village and Maps switch canvasUIVillage on; most loaders switch it off
                    // before calling ShowScreen.
                    canvasUIVillage.SetActive(true);
                    UniRx.MessageBroker.Default.Publish(new CheckCreepLevelup());
                    // With SalePopupShowCount at zero or below, the hero sale popup opens one
                    // frame later; AddTo(this) drops the timer if this component is destroyed
                    // first.
                    if (Singleton<SaleSystem.SaleManager>.Instance.SalePopupShowCount <= 0)
                    {
                        Observable.TimerFrame(1).Subscribe(l =>
                        {
                            Singleton<SaleSystem.SaleManager>.Instance.ShowHeroSalePopup();
                        }).AddTo(this);
                    }

                    Singleton<ArenaManager>.Instance.LoadPlayerSeasonInfo(false);
                    break;
                case ScreenMainMenu.Maps:
                    Singleton<LuckyBoxColdDownTimeData>.Instance.CheckFreeChest();
                    Singleton<CraftSystemManager>.Instance.CheckCraftableItem();
                    currentScene = mapCanvas;
                    canvasUIVillage.SetActive(true);
                    UniRx.MessageBroker.Default.Publish(new CheckCreepLevelup());
                    break;
                case ScreenMainMenu.Inventory:
                    currentScene = inventoryScene;
                    break;
                case ScreenMainMenu.Summon:
                    currentScene = summonCanvas;
                    break;
                case ScreenMainMenu.Creep:

                    currentScene = creepCanvas;
                    break;
                case ScreenMainMenu.Boss:
                    Singleton<LuckyBoxColdDownTimeData>.Instance.CheckFreeChest();
                    Singleton<CraftSystemManager>.Instance.CheckCraftableItem();
                    currentScene = canvasBoss;
                    UniRx.MessageBroker.Default.Publish(new CheckCreepLevelup());
                    break;
                case ScreenMainMenu.ShopHero:

                    currentScene = canvasHeroShop;
                    break;
                case ScreenMainMenu.Shop:

                    currentScene = canvasShop;
                    // The shop canvas is also handed, as a RectTransform, to ShowUIWithCoverEvent.
                    eventDispatcher.Dispatch(new ShowUIWithCoverEvent(currentScene.transform.rectTransform()));
                    break;
                // None keeps the previous currentScene, so the SetActive below turns back on the
                // canvas that was just hidden.
                case ScreenMainMenu.None:
                    break;
                case ScreenMainMenu.Craft:
                    currentScene = canvasCraft;
                    break;
                case ScreenMainMenu.Collection:
                    currentScene = canvasCollection;
                    break;
                case ScreenMainMenu.Tower:
                    currentScene = canvasTower;
                    break;
                case ScreenMainMenu.Arena:
                    currentScene = canvasArena;
                    break;
                case ScreenMainMenu.ArenaShop:
                    currentScene = canvasArenaShop;
                    break;
                case ScreenMainMenu.CongThanh:
                    currentScene = canvasCongThanh;
                    break;
                case ScreenMainMenu.CtTowerUpgrade:
                    currentScene = canvasCtTowerUpgrade;
                    break;
                case ScreenMainMenu.ModePickerPopup:
                    currentScene = popupModePicker;
                    break;
                default:
                    // Reached only for values outside the declared enum members, such as a cast
                    // integer.
                    throw new ArgumentOutOfRangeException();
            }

            currentScene.SetActive(true);
        }

        public void LoadScreenArena()
        {
            // When the check fails nothing changes: no stack entry and no screen switch.
            if (Singleton<ArenaManager>.Instance.IsPassConditionToPlay(true))
            {
                // The stack push and the currentScreen change happen now; the canvas swap waits
                // for the loading callback.
                AddCurrentScreenToStack();
                currentScreen = ScreenMainMenu.Arena;
                eventDispatcher.Dispatch(new LoadingScreenEvent(LoadingType.LoadScene, () =>
                {
                    actOnLoad?.Invoke();
                    canvasUIVillage.SetActive(false);
                    ShowScreen();
                }));
            }
        }

        public void LoadScreenArenaShop()
        {
            AddCurrentScreenToStack();
            currentScreen = ScreenMainMenu.ArenaShop;
            eventDispatcher.Dispatch(new LoadingScreenEvent(LoadingType.LoadScene, () =>
            {
                actOnLoad?.Invoke();
                canvasUIVillage.SetActive(false);
                ShowScreen();
            }));
        }

        public void LoadScreenCongThanh()
        {
            AddCurrentScreenToStack();
            currentScreen = ScreenMainMenu.CongThanh;
            eventDispatcher.Dispatch(new LoadingScreenEvent(LoadingType.LoadScene, () =>
            {
                actOnLoad?.Invoke();
                canvasUIVillage.SetActive(false);
                ShowScreen();
            }));
        }

        public void ShowModePickerPopup()
        {
            AddCurrentScreenToStack();
            currentScreen = ScreenMainMenu.ModePickerPopup;
            eventDispatcher.Dispatch(new LoadingScreenEvent(LoadingType.LoadScene, () =>
            {
                actOnLoad?.Invoke();
                canvasUIVillage.SetActive(false);
                ShowScreen();
            }));
        }

        public void LoadScreenCtTowerUpgrade()
        {
            AddCurrentScreenToStack();
            currentScreen = ScreenMainMenu.CtTowerUpgrade;
            eventDispatcher.Dispatch(new LoadingScreenEvent(LoadingType.LoadScene, () =>
            {
                actOnLoad?.Invoke();
                // Unlike most loaders, this one leaves canvasUIVillage in whatever state it had.
                ShowScreen();
            }));
        }

        public void LoadScreenMap()
        {
            // Leaving Maps, Craft or Collection for the map adds no entry. Example: Village to
            // Craft pushes Village, Craft to Maps pushes nothing, and Back then pops Village,
            // skipping Craft.
            if (currentScreen != ScreenMainMenu.Maps && currentScreen != ScreenMainMenu.Craft &&
                currentScreen != ScreenMainMenu.Collection)
            {
                AddCurrentScreenToStack();
            }

            currentScreen = ScreenMainMenu.Maps;
            eventDispatcher.Dispatch(new LoadingScreenEvent(LoadingType.LoadScene, () =>
            {
                actOnLoad?.Invoke();
                ShowScreen();
            }));
        }

        public void LoadScreenVillage()
        {
            // No stack entry is added and the stack is not cleared, so older entries stay for
            // later Back calls.
            currentScreen = ScreenMainMenu.Village;
            eventDispatcher.Dispatch(new LoadingScreenEvent(LoadingType.LoadScene, () =>
            {
                actOnLoad?.Invoke();
                ShowScreen();
            }));
        }

        public void LoadScreenHeroShop()
        {
            AddCurrentScreenToStack();
            currentScreen = ScreenMainMenu.ShopHero;
            // actionOnLoadComplete is read at dispatch time, so whatever it holds then, including
            // null, goes with this event.
            eventDispatcher.Dispatch(new LoadingScreenEvent(LoadingType.LoadScene, () =>
                {
                    actOnLoad?.Invoke();
                    canvasUIVillage.SetActive(false);
                    ShowScreen();
                },
                actionOnLoadComplete));
        }

        public void LoadScreenShop()
        {
            AddCurrentScreenToStack();
            currentScreen = ScreenMainMenu.Shop;
            eventDispatcher.Dispatch(new LoadingScreenEvent(LoadingType.LoadScene, () =>
                    {
                        actOnLoad?.Invoke();
                        canvasUIVillage.SetActive(false);
                        ShowScreen();
                    },
                actionOnLoadComplete));
        }

        public void LoadScreenCraft()
        {
            AddCurrentScreenToStack();
            currentScreen = ScreenMainMenu.Craft;
            eventDispatcher.Dispatch(new LoadingScreenEvent(LoadingType.LoadScene, () =>
                    {
                        actOnLoad?.Invoke();
                        canvasUIVillage.SetActive(false);
                        ShowScreen();
                    },
                actionOnLoadComplete));
        }

        public void LoadScreenInventory()
        {
            AddCurrentScreenToStack();
            currentScreen = ScreenMainMenu.Inventory;
            eventDispatcher.Dispatch(new LoadingScreenEvent(LoadingType.LoadScene, () =>
            {
                actOnLoad?.Invoke();
                canvasUIVillage.SetActive(false);
                ShowScreen();
            }));
        }

        public void LoadScreenSummon()
        {
            AddCurrentScreenToStack();
            currentScreen = ScreenMainMenu.Summon;
            eventDispatcher.Dispatch(new LoadingScreenEvent(LoadingType.LoadScene, () =>
            {
                actOnLoad?.Invoke();
                canvasUIVillage.SetActive(false);
                ShowScreen();
            }));
        }

        public void LoadScreenCreep()
        {
            AddCurrentScreenToStack();
            currentScreen = ScreenMainMenu.Creep;
            eventDispatcher.Dispatch(new LoadingScreenEvent(LoadingType.LoadScene, () =>
            {
                actOnLoad?.Invoke();
                canvasUIVillage.SetActive(false);
                ShowScreen();
            }));
        }

        public void LoadScreenBoss()
        {
            AddCurrentScreenToStack();
            currentScreen = ScreenMainMenu.Boss;
            eventDispatcher.Dispatch(new LoadingScreenEvent(LoadingType.LoadScene, () =>
            {
                actOnLoad?.Invoke();
                canvasUIVillage.SetActive(false);
                ShowScreen();
            }));
        }

        public void LoadScreenTower()
        {
            if (!IsDarkTowerAvailable())
            {
                // A blocked entry shows a localized toast and returns before any stack or screen
                // change.
                eventDispatcher.Dispatch(new ShowToastEvent(GameSettingManager.GetString("ClearStage1ToUnlock")));
                return;
            }

            AddCurrentScreenToStack();
            currentScreen = ScreenMainMenu.Tower;
            eventDispatcher.Dispatch(new LoadingScreenEvent(LoadingType.LoadScene, () =>
            {
                actOnLoad?.Invoke();
                canvasUIVillage.SetActive(false);
                ShowScreen();
            }));
        }

        private bool IsDarkTowerAvailable()
        {
            var mapDatabaseManager = Singleton<DatabaseManager>.Instance.MapDatabaseManager;
            // True once GetStar(5) reports more than zero.
            return mapDatabaseManager.GetStar(5) > 0;
        }

        public void LoadScreenCollection()
        {
            AddCurrentScreenToStack();
            currentScreen = ScreenMainMenu.Collection;
            eventDispatcher.Dispatch(new LoadingScreenEvent(LoadingType.LoadScene, () =>
            {
                actOnLoad?.Invoke();
                canvasUIVillage.SetActive(false);
                ShowScreen();
            }));
        }

        public void BackToLastScreen()
        {
            // With an empty stack, Back does nothing.
            if (stackScreen.Count > 0)
            {
                currentScreen = stackScreen.Pop();
                // ShowScreen alone is the callback, so actOnLoad is not run and canvasUIVillage is
                // switched on only if the popped screen is Village or Maps. The screen being left
                // is not pushed, so there is no forward history.
                eventDispatcher.Dispatch(new LoadingScreenEvent(LoadingType.LoadScene, ShowScreen));
            }
        }

        private void AddCurrentScreenToStack()
        {
            // Skips pushing a copy of the top entry. Example: Village to Shop pushes Village, Shop
            // to Village pushes nothing, and Village to Craft then finds Village on top and keeps
            // a single entry.
            if (stackScreen.Count != 0 && stackScreen.Peek() == currentScreen)
            {
                return;
            }

            // None is never recorded by this method.
            if (currentScreen != ScreenMainMenu.None)
            {
                stackScreen.Push(currentScreen);
            }
        }

        public static void AddSceneToStack(ScreenMainMenu scene)
        {
            // Pushes without the duplicate or None checks, and needs no instance because the stack
            // is static.
            stackScreen.Push(scene);
        }
    }
}
