/*
 * Drives the main menu manager through screen changes, village upkeep, locked screens and the
 * out-of-resource popup, then checks which canvases under MainMenuManager are active. Screen loads
 * pass through the loading panel, so most steps wait 0.2 seconds of engine time before asserting.
 * The constructor unwinds the back stack and loads the village, so every test starts on the
 * village screen. TestGame.Received lists collect the events a test dispatches.
 */
using System.Linq;
using Assets.Scripts.GameEvent.Events.HeroShop;
using Common.Utilities;
using Database;
using GameEvent;
using GameEvent.Events;
using GameEvent.Events.Common;
using GameEvent.Events.Creep;
using GameEvent.Events.Notification;
using GameEvent.Events.Popup;
using MainMenu;
using PlayerData;
using Scene_Main_Menu.Special_Shop;
using Scene_Main_Menu.Special_Shop.Data;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MainMenuTests
    {
        private readonly MainMenuManager _menu;

        public MainMenuTests()
        {
            _menu = TestGame.Menu();
            // Thirty back presses unwind any screen history left in the shared menu before the
            // village load sets a known start.
            for (int i = 0; i < 30; i++)
            {
                _menu.BackToLastScreen();
            }
            _menu.LoadScreenVillage();
            Engine.Wait(0.2f);
        }

        /// <summary>
        /// True when the named child of MainMenuManager is active on its own, whatever state its
        /// parents are in.
        /// </summary>
        private bool Shown(string canvas) => TestGame.Find("MainMenuManager/" + canvas).activeSelf;

        [Fact]
        public void ScreensSwitchThroughTheLoadingScreenAndBackReturns()
        {
            _menu.LoadScreenInventory();
            // Right after the call the loading panel covers the switch and the village is still
            // up. The target screen only takes over once the wait lets the load finish.
            Assert.True(TestGame.Find("LoadingScreen/loadingPanel").activeSelf);
            Assert.True(Shown("villageCanvas"));
            Engine.Wait(0.2f);
            Assert.False(TestGame.Find("LoadingScreen/loadingPanel").activeSelf);
            Assert.True(Shown("inventoryScene"));
            Assert.False(Shown("villageCanvas"));
            Assert.False(Shown("canvasUIVillage"));

            Singleton<EventDispatcher>.Instance.Dispatch(new ShowMainMenuScreenEvent(ScreenMainMenu.Craft));
            Engine.Wait(0.2f);
            Assert.True(Shown("canvasCraft"));

            // Back from Craft returns to inventory. The next back returns to the village with its
            // UI canvas, and a further back stays on the village.
            Singleton<EventDispatcher>.Instance.Dispatch(new BackToLastMenuScreenEvent());
            Engine.Wait(0.2f);
            Assert.True(Shown("inventoryScene"));
            _menu.BackToLastScreen();
            Engine.Wait(0.2f);
            Assert.True(Shown("villageCanvas"));
            Assert.True(Shown("canvasUIVillage"));
            _menu.BackToLastScreen();
            Engine.Wait(0.2f);
            Assert.Equal(ScreenMainMenu.Village, MainMenuManager.currentScreen);
        }

        [Fact]
        public void TheVillageRunsItsUpkeepAndOffersTheHeroSaleOnceTheNextFrame()
        {
            var badges = TestGame.Received<OnSetNotificationValueEvent>();
            var creepChecks = TestGame.Received<CheckCreepLevelup>();
            var sales = TestGame.Received<ShowHeroSalePopupEvent>();
            // The show count is reset so the test can prove the hero sale popup is offered exactly
            // once across the three loads below.
            Singleton<SaleSystem.SaleManager>.Instance.SalePopupShowCount = 0;
            Singleton<Managers.Inventory.InventoryManager>.Instance.AddItem(104, 2);

            _menu.LoadScreenMap();
            Engine.Wait(0.2f);
            _menu.LoadScreenVillage();
            Engine.Wait(0.2f);
            _menu.LoadScreenVillage();
            Engine.Wait(0.2f);

            // Three screen loads ran after the listeners were attached, and three creep level
            // checks are expected. Only one sale popup is expected.
            Assert.Equal(3, creepChecks.Count);
            Assert.Contains(badges, b => b.Category == NotiCategory.FreeChest && b.Value == 1);
            Assert.Contains(badges, b => b.Category == NotiCategory.Craft && b.Value == 1);
            Assert.Single(sales);
            Assert.Equal(1, Singleton<SaleSystem.SaleManager>.Instance.SalePopupShowCount);
            Assert.Equal(1, Singleton<Assets.Scripts.Arena_System.Logic.ArenaManager>.Instance.Season.SeasonId);
        }

        [Fact]
        public void TowerAndArenaStayLockedUntilTheirMapsHaveAStar()
        {
            _menu.LoadScreenTower();
            _menu.LoadScreenArena();
            Engine.Wait(0.2f);
            // With no stars on the gating maps both requests are refused and the screen stays on
            // the village. The toast holds the arena message from the later request.
            Assert.Equal(ScreenMainMenu.Village, MainMenuManager.currentScreen);
            Assert.Equal("Clear map 10 to open the arena", TestGame.Find<UnityEngine.UI.Text>("ScreenCoverManager/toastObject/textMessage").text);

            var stars = Singleton<DatabaseManager>.Instance.MapDatabaseManager.PlayerData.MapStars;
            // A star at index 5 is enough to open the tower. The arena also needs a star at index
            // 10.
            stars[5] = 1;
            _menu.LoadScreenTower();
            Engine.Wait(0.2f);
            Assert.True(Shown("canvasTower"));
            stars[10] = 3;
            _menu.LoadScreenArena();
            Engine.Wait(0.2f);
            Assert.True(Shown("canvasArena"));
        }

        [Fact]
        public void OutOfResourceOpensTheShopTabOneFrameAfterLoading()
        {
            var tabs = TestGame.Received<OpenSpecialShopTabEvent>();
            Singleton<PlayerManager>.Instance.ConsumeResourceValue(PlayerResourceType.Gem, -1000000);
            // One frame after this request the out-of-resource popup shows its Gem text.
            Engine.Frame();
            Assert.Equal("Not enough Gem", TestGame.Find<UnityEngine.UI.Text>("PopupManager/popupOutOfResource/textContent").text);

            TestGame.Click("PopupManager/popupOutOfResource/btnConfirm");
            // Confirm starts loading the shop screen. The tab event is only dispatched after the
            // loading wait, so the list is still empty here.
            Assert.Empty(tabs);
            Engine.Wait(0.2f);

            Assert.True(Shown("canvasShop"));
            Assert.Equal(SpecialShopTab.Gem, Assert.Single(tabs).Tab);
            Assert.False(TestGame.Find("PopupManager/popupOutOfResource").activeSelf);

            Singleton<EventDispatcher>.Instance.Dispatch(new OpenPopupOutOfResource(PlayerResourceType.CTCoin));
            Engine.Frame();
            // For CTCoin the popup hides its confirm button, so only the close button can dismiss
            // it.
            Assert.False(TestGame.Find("PopupManager/popupOutOfResource/btnConfirm").activeSelf);
            TestGame.Click("PopupManager/popupOutOfResource/btnClose");

            // ReInitDataEvent puts the menu back on the village at once, with no wait.
            Singleton<EventDispatcher>.Instance.Dispatch(new ReInitDataEvent());
            Assert.Equal(ScreenMainMenu.Village, MainMenuManager.currentScreen);
        }
    }
}
