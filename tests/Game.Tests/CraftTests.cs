/*
 * Drives the main menu's craft screen through its scene paths to check recipe paging, item and
 * hero crafting, the out-of-gold popup and the material and detail popups. The constructor gives
 * each test a fresh menu with 5000 gold and the craft screen loaded. Tests then switch tabs, and
 * after changing the inventory they publish RefreshPageEvent so the page recounts what is owned.
 * They wait with Engine.Wait so delayed UI work and effects finish before asserting. Every cost is
 * checked as gold left from that 5000.
 */
using Common.Utilities;
using CraftSystem.Models;
using Database;
using GameEvent.Events;
using GameEvent.Events.Popup;
using Hero.Data;
using Hero.Manager;
using Managers.Inventory;
using PlayerData;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class CraftTests
    {
        /// <summary>
        /// Prefix of every craft screen path used by Text, Shown and the Find calls; its trailing
        /// slash is trimmed when the screen object itself is looked up.
        /// </summary>
        private const string Screen = "MainMenuManager/canvasCraft/";
        private readonly InventoryManager _inventory;
        private readonly PlayerManager _player;

        public CraftTests()
        {
            var menu = TestGame.Menu();
            _inventory = Singleton<InventoryManager>.Instance;
            _player = Singleton<PlayerManager>.Instance;
            // A fixed starting balance, so a 300 gold craft must leave exactly 4700.
            _player.SetResourceValue(PlayerResourceType.Gold, 5000);
            menu.LoadScreenCraft();
            Engine.Wait(0.3f);
        }

        private static string Text(string path) => TestGame.Find<Text>(Screen + path).text;

        private static bool Shown(string path) => TestGame.Find(Screen + path).activeSelf;

        [Fact]
        public void TheRecipeListPagesThroughHeroesAndItemsByStar()
        {
            TestGame.Find<Common.UI.TabManager>(Screen + "heroNItemTab").SetTabActive(0);
            Engine.Wait(0.1f);
            // The first hero page shows Juggernaut with 0 of 30 fragments, and because it is the
            // first page its previous button is disabled.
            Assert.Equal("0/30", Text("receiptContaier/slot1/fragmentValueText"));
            Assert.Equal("Juggernaut", Text("itemName"));
            Assert.False(TestGame.Find<Button>(Screen + "prevButton").interactable);

            TestGame.Click(Screen + "nextButton");
            Engine.Wait(0.1f);
            // Lina's page hides the fragment slot and shows its gold price with a thousands
            // separator.
            Assert.False(Shown("receiptContaier/slot1"));
            Assert.Equal("Lina", Text("itemName"));
            Assert.Equal("2,000", Text("goldText"));
            TestGame.Click(Screen + "prevButton");
            Assert.True(Shown("receiptContaier/slot1"));

            TestGame.Find<Common.UI.TabManager>(Screen + "heroNItemTab").SetTabActive(1);
            TestGame.Find<Common.UI.TabManager>(Screen + "starTab").SetTabActive(2);
            Engine.Wait(0.1f);
            // The item name is compared with its trailing space exactly as the screen shows it.
            Assert.Equal("Dragon Blade ", Text("itemName"));
            Assert.Equal("icon_105", TestGame.Find<Image>(Screen + "mainItem/itemIcon").sprite.name);
            Assert.Equal("0/2", Text("materialContainer/slot0/itemValueText"));
            // The material count 0/2 is drawn in red while the player owns too few.
            Assert.Equal(Color.red, TestGame.Find<Text>(Screen + "materialContainer/slot0/itemValueText").color);
            Assert.Equal("300", Text("goldText"));

            TestGame.Find<Common.UI.TabManager>(Screen + "starTab").SetTabActive(4);
            Engine.Wait(0.1f);
            // Star tab 4 is expected to leave the first recipe slot hidden.
            Assert.False(Shown("receiptContaier/slot0"));
        }

        [Fact]
        public void CraftingAnItemSpendsItsRecipeOnlyWhenThePlayerHasIt()
        {
            TestGame.Find<Common.UI.TabManager>(Screen + "heroNItemTab").SetTabActive(1);
            TestGame.Find<Common.UI.TabManager>(Screen + "starTab").SetTabActive(2);
            Engine.Wait(0.1f);
            // With no materials owned yet, the craft button starts disabled.
            Assert.False(TestGame.Find<Button>(Screen + "btnCraft").interactable);

            // Crafting once after adding 3 of item 104 leaves 1 of 104, adds 1 of 105 and leaves
            // 5000 − 300 = 4700 gold. The publish makes the page recount before the click.
            _inventory.AddItem(104, 3);
            MessageBroker.Default.Publish(new Assets.Scripts.Inventory.UIControler.RefreshPageEvent());
            Engine.Wait(0.1f);
            TestGame.Click(Screen + "btnCraft");
            Assert.Equal(4700, _player.GetValue(PlayerResourceType.Gold));
            Assert.Equal(1, _inventory.GetItem(104).ItemValue);
            Assert.Equal(1, _inventory.GetItem(105).ItemValue);
            // After 2.1 s the item reveal popup is up and the page shows 1 of 2.
            Engine.Wait(2.1f);
            Assert.True(TestGame.Find("PopupManager/popupShowItem").activeSelf);
            Assert.Equal("1/2", Text("materialContainer/slot0/itemValueText"));

            // Topping 104 back up to 2 allows a second craft, during which GameEventSystem.Enable
            // is expected to be false.
            _inventory.AddItem(104, 1);
            MessageBroker.Default.Publish(new Assets.Scripts.Inventory.UIControler.RefreshPageEvent());
            Engine.Wait(0.1f);
            TestGame.Click(Screen + "btnCraft");
            Assert.False(GameEvent.GameEventSystem.Enable);
            // Two back presses while the effect runs should close the craft screen. After the
            // wait, events are enabled again and the effect object is hidden.
            ApplicationHandler.OnBackPressed();
            ApplicationHandler.OnBackPressed();
            Engine.Wait(2.1f);
            Assert.False(TestGame.Find(Screen.TrimEnd('/')).activeSelf);
            Assert.True(GameEvent.GameEventSystem.Enable);
            Assert.False(TestGame.Find(Screen + "effectObj").activeSelf);
        }

        [Fact]
        public void ACraftWithoutGoldOpensTheOutOfResourcePopup()
        {
            // Gold is zeroed only after the tab switch with materials present, so the craft fails
            // on gold alone and the 3 units of 101 must stay.
            _inventory.AddItem(101, 3);
            TestGame.Find<Common.UI.TabManager>(Screen + "heroNItemTab").SetTabActive(1);
            Engine.Wait(0.1f);
            _player.SetResourceValue(PlayerResourceType.Gold, 0);

            TestGame.Click(Screen + "btnCraft");

            Assert.True(TestGame.Find("PopupManager/popupOutOfResource").activeSelf);
            Assert.Equal("Not enough Gold", TestGame.Find<Text>("PopupManager/popupOutOfResource/textContent").text);
            Assert.Equal(3, _inventory.GetItem(101).ItemValue);
        }

        [Fact]
        public void AHeroIsSummonedFromItsRecipeOnceAndTheExchangePopupOpens()
        {
            // Message popups are captured from the start so the later "You owned this hero"
            // message can be found.
            var messages = TestGame.Received<OpenMessagePopupEvent>();
            // 30 units of item 6011 match the 0/30 shown on Juggernaut's page. The craft is
            // expected to use them all, so the fragment text reads 0, and to spend 1000 gold,
            // going from 5000 to 4000.
            _inventory.AddItem(6011, 30);
            TestGame.Find<Common.UI.TabManager>(Screen + "heroNItemTab").SetTabActive(0);
            Engine.Wait(0.1f);
            // The exchange popup is opened by calling the handler on the screen object directly.
            TestGame.Find<Assets.Scripts.CraftSystem.Ui_Controler.NewUi.ReceiptDetailUiHandler>("MainMenuManager/canvasCraft").OpenPopupExchange();
            Assert.True(Shown("popupExchangeFragment"));

            TestGame.Click(Screen + "btnCraft");
            Assert.True(Singleton<HeroManager>.Instance.IsContainHero(HeroId.Jug));
            Assert.Equal("0", Text("heroFragValue"));
            Assert.Equal(4000, _player.GetValue(PlayerResourceType.Gold));
            Engine.Wait(2.1f);
            Assert.Equal("Juggernaut", TestGame.Find<Text>("PopupManager/popupShowHero/heroVisualUiManager/textHeroName").text);

            var receipt = Singleton<DatabaseManager>.Instance.CraftSystemDbManager.HeroReceipts[HeroId.Jug];
            // The panel is built inactive and filled only through RefreshUi. Its children must
            // still show Juggernaut, with the upgrade button disabled.
            var panel = new GameObject("HeroUpgrade");
            panel.SetActive(false);
            var upgrade = panel.AddComponent<ReceiptHeroUpgradeUi>();
            upgrade.Hero = Singleton<DatabaseManager>.Instance.HeroDatabaseManager.GetHero(HeroId.Jug);
            upgrade.Receipt = receipt;
            upgrade.RefreshUi();
            Assert.Equal("Juggernaut", TestGame.Find<Text>("HeroUpgrade/_textHeroName").text);
            Assert.False(TestGame.Find<Button>("HeroUpgrade/_btnUpgrade").interactable);

            // Invoking onClick directly crafts a hero that is already owned. The expected result
            // is a message popup, with event handling left enabled.
            TestGame.Find<Button>(Screen + "btnCraft").onClick.Invoke();
            Assert.True(Common.UI.Popup.PopupManager.FindObjectOfType<Common.UI.Popup.PopupManager>() != null);
            Assert.True(GameEvent.GameEventSystem.Enable);
            Assert.Contains(messages, m => m.Message == "You owned this hero");
        }

        [Fact]
        public void ItemClicksOpenTheMaterialAndDetailPopupsAndTheBackKeyClosesThem()
        {
            // Touching GameManager.Instance makes the manager exist before item events are
            // published.
            _ = Managers.GameManager.Instance;
            _inventory.AddItem(6011, 12);
            var item = Singleton<DatabaseManager>.Instance.ItemDatabaseManager.GetItemById(103);
            MessageBroker.Default.Publish(new Assets.Scripts.Inventory.UIControler.RefreshPageEvent());
            Assert.Equal("12", Text("heroFragValue"));

            // ShowPopupMaterial opens the material popup one frame later. An Escape press read
            // through Input closes it again.
            MessageBroker.Default.Publish(new ItemClickEvent(ActionType.ShowPopupMaterial, item));
            Engine.Frame();
            Assert.True(Shown("popupMaterialDetail"));
            Assert.Equal("Map 3", Text("popupItem/textDropFrom"));
            Input.Press(KeyCode.Escape);
            Engine.Frame();
            Assert.False(Shown("popupMaterialDetail"));

            MessageBroker.Default.Publish(new ItemClickEvent(ActionType.ShowPopupItemDetail, item));
            Engine.Frame();
            Assert.True(Shown("popupItemDetail"));
            Assert.Equal("Iron Sword ", Text("popupItemDetail/textTitle"));
            // The first back press closes the detail popup at once. The second, with no popup
            // left, closes the craft screen within a second.
            ApplicationHandler.OnBackPressed();
            Assert.False(Shown("popupItemDetail"));
            ApplicationHandler.OnBackPressed();
            Engine.Wait(1f);
            Assert.False(TestGame.Find(Screen.TrimEnd('/')).activeSelf);
        }
    }
}
