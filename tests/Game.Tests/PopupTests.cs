/*
 * Drives the menu's popup layer through its public entry points and then reads the scene by path.
 * EventDispatcherPortal.ShowUIWithCoverEvent shows and hides popups over a shared cover canvas.
 * Other popups open through MessageBroker publishes or EventDispatcher dispatches. Each test
 * starts from TestGame.Menu() and advances the engine with Engine.Frame or Engine.Wait wherever a
 * popup fills in or animates before its state is checked.
 */
using System.Collections.Generic;
using System.Linq;
using Common.UI.Popup;
using Common.Utilities;
using GameEvent;
using GameEvent.Events;
using GameEvent.Events.Common;
using GameEvent.Events.LuckySummonBox;
using GameEvent.Events.Popup;
using Hero.Data;
using Inventory.Events;
using Inventory.UIControler;
using LuckySummon;
using PlayerData;
using Scene_Main_Menu.Special_Shop.Data;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class PopupTests
    {
        private readonly PlayerManager _player;

        public PopupTests()
        {
            TestGame.Menu();
            _player = Singleton<PlayerManager>.Instance;
        }

        /// <summary>
        /// Builds a bare, inactive RectTransform under the given name, so that the popup's
        /// visibility afterwards comes from the cover calls alone.
        /// </summary>
        private static RectTransform NewPopup(string name)
        {
            var popup = new GameObject(name).transform.rectTransform();
            popup.gameObject.SetActive(false);
            return popup;
        }

        [Fact]
        public void PopupsStackAboveADarkCoverAndClosingTheTopShowsTheOneBelow()
        {
            // One cover canvas serves every covered popup, and its sorting order follows the
            // topmost one.
            var cover = TestGame.Find<Canvas>("ScreenCoverManager/coverCanvas");
            var first = NewPopup("First");
            var second = NewPopup("Second");

            EventDispatcherPortal.ShowUIWithCoverEvent(first, true);
            EventDispatcherPortal.ShowUIWithCoverEvent(second, true);
            // The first popup's order is read back rather than assumed, and the later orders are
            // checked relative to it.
            int firstOrder = first.GetComponent<Canvas>().sortingOrder;
            Assert.True(cover.enabled);
            // Each stacked popup sits two orders above the one before it, and the cover sits one
            // below the top. The second popup is at first+2 and the cover is at first+1. A
            // GraphicRaycaster is added so the popup takes input.
            Assert.Equal(firstOrder + 2, second.GetComponent<Canvas>().sortingOrder);
            Assert.Equal(firstOrder + 1, cover.sortingOrder);
            Assert.NotNull(second.GetComponent<GraphicRaycaster>());

            // Closing the top popup hides it, leaves the first one active and drops the cover to
            // firstOrder - 1.
            EventDispatcherPortal.ShowUIWithCoverEvent(second, false);
            Assert.False(second.gameObject.activeSelf);
            Assert.True(first.gameObject.activeSelf);
            Assert.Equal(firstOrder - 1, cover.sortingOrder);
            EventDispatcherPortal.ShowUIWithCoverEvent(first, false);
            Assert.False(first.gameObject.activeSelf);

            var loose = NewPopup("Loose");
            // The third argument false shows a popup without stacking it. The cover then moves to
            // order 99, and it goes back to first's position when the loose popup closes.
            EventDispatcherPortal.ShowUIWithCoverEvent(first, true);
            EventDispatcherPortal.ShowUIWithCoverEvent(loose, true, false);
            Assert.Equal(99, cover.sortingOrder);
            EventDispatcherPortal.ShowUIWithCoverEvent(loose, false, false);
            Assert.Equal(firstOrder - 1, cover.sortingOrder);
            EventDispatcherPortal.ShowUIWithCoverEvent(first, false);
            // With nothing stacked, opening and closing a loose popup leaves the cover disabled.
            EventDispatcherPortal.ShowUIWithCoverEvent(loose, true, false);
            EventDispatcherPortal.ShowUIWithCoverEvent(loose, false, false);
            Assert.False(cover.enabled);

            // While the process cover shows, GameEventSystem.Enable is false, and hiding the cover
            // turns it back on.
            Singleton<EventDispatcher>.Instance.Dispatch(new ShowProcessCoverEvent(true));
            Assert.True(TestGame.Find("ScreenCoverManager/coverInProcess").activeSelf);
            Assert.False(GameEventSystem.Enable);
            Singleton<EventDispatcher>.Instance.Dispatch(new ShowProcessCoverEvent(false));
            Assert.True(GameEventSystem.Enable);

            // The toast activates its object and copies the message text unchanged.
            Singleton<EventDispatcher>.Instance.Dispatch(new ShowToastEvent("Saved"));
            Assert.True(TestGame.Find("ScreenCoverManager/toastObject").activeSelf);
            Assert.Equal("Saved", TestGame.Find<Text>("ScreenCoverManager/toastObject/textMessage").text);
        }

        [Fact]
        public void MessagePopupsShowTheirTextAndHideOnConfirm()
        {
            MessageBroker.Default.Publish(new OpenMessagePopupEvent("Hello"));
            // A frame is advanced before the message popup's title text is read.
            Engine.Frame();
            Assert.Equal("Hello", TestGame.Find<Text>("PopupManager/messagePopup/_textTitle").text);
            TestGame.Click("PopupManager/messagePopup/_btnConfirm");
            Assert.False(TestGame.Find("PopupManager/messagePopup").activeSelf);

            // A BasePopupUi made in code: one confirm click runs the confirm action and the close
            // action once each and hides the popup. The content set before showing stays in
            // textContent.
            var popup = new GameObject("Base").AddComponent<BasePopupUi>();
            int closed = 0, confirmed = 0;
            popup.AddActionOnClosePopup(() => closed++);
            popup.AddConfirmClickEvent(() => confirmed++);
            popup.SetContent("Body");
            EventDispatcherPortal.ShowUIWithCoverEvent(popup.transform.rectTransform(), true);
            TestGame.Click("Base/btnConfirm");
            Assert.Equal(1, confirmed);
            Assert.Equal(1, closed);
            Assert.False(popup.gameObject.activeSelf);
            Assert.Equal("Body", TestGame.Find<Text>("Base/textContent").text);
        }

        [Fact]
        public void AFullInventoryDuringPlaySendsToTheInventoryOrToExpansion()
        {
            var screens = TestGame.Dispatched<ShowMainMenuScreenEvent>();
            var prepare = TestGame.Dispatched<ClosePreparePanelEvent>();
            var popup = new GameObject("Full").AddComponent<PopupFullInventoryWhenPlay>();
            // After its first frame the popup's content holds the full-inventory message.
            Engine.Frame();
            Assert.Equal("The inventory is full", TestGame.Find<Text>("Full/textContent").text);

            // Confirm opens the expand-inventory popup. That popup is then hidden through the
            // cover call before the close path is tested.
            TestGame.Click("Full/btnConfirm");
            Assert.True(TestGame.Find("PopupManager/popupExpandInventory").activeSelf);
            EventDispatcherPortal.ShowUIWithCoverEvent(TestGame.Find("PopupManager/popupExpandInventory").transform.rectTransform(), false);

            // The popup is reactivated before its close button is clicked.
            popup.gameObject.SetActive(true);
            TestGame.Click("Full/btnClose");
            // Close sends the player to the inventory. After 0.2 s there is exactly one
            // ShowMainMenuScreenEvent, for the Inventory screen, and one ClosePreparePanelEvent,
            // and the inventory scene is active.
            Engine.Wait(0.2f);
            Assert.Equal(ScreenMainMenu.Inventory, Assert.Single(screens).screen);
            Assert.Single(prepare);
            Assert.True(TestGame.Find("MainMenuManager/inventoryScene").activeSelf);
            // Goes back from the inventory screen that the close button opened.
            TestGame.Menu().BackToLastScreen();
        }

        [Fact]
        public void ExpandingTheInventorySpendsGemsForSlots()
        {
            // Costs shown and charged here match 50 Gem per 10 slots. From 50 slots the 150
            // missing slots up to 200 cost 750, and from 60 slots the full expansion charges 1000
            // - 300 = 700.
            _player.SetResourceValue(PlayerResourceType.Gem, 100);
            _player.SetResourceValue(PlayerResourceType.InventorySlot, 50);
            EventDispatcherPortal.ShowUIWithCoverEvent(TestGame.Find("PopupManager/popupExpandInventory").transform.rectTransform(), false);
            Singleton<EventDispatcher>.Instance.Dispatch(new OpenPopupExpandSlotEvent());
            Engine.Frame();

            // Reads a text child of the expand popup by its name.
            string Text(string name) => TestGame.Find<Text>("PopupManager/popupExpandInventory/" + name).text;
            Assert.Equal(new[] { "50", "(Max: 200 slots)", "60", "50", "750" },
                new[] { Text("textCurrentSlot"), Text("textMaxslot"), Text("textNextSlotNumber"), Text("textGemExpand"), Text("textGemExpandAll") });
            // The expand-all cost is red while 100 Gem is below the 750 needed.
            Assert.Equal(Color.red, TestGame.Find<Text>("PopupManager/popupExpandInventory/textGemExpandAll").color);

            // One step: Gem 100 - 50 = 50, slots 50 + 10 = 60, and the popup closes.
            TestGame.Click("PopupManager/popupExpandInventory/btnExpand");
            Assert.Equal(50, _player.GetValue(PlayerResourceType.Gem));
            Assert.Equal(60, _player.GetValue(PlayerResourceType.InventorySlot));
            Assert.False(TestGame.Find("PopupManager/popupExpandInventory").activeSelf);

            _player.SetResourceValue(PlayerResourceType.Gem, 1000);
            Singleton<EventDispatcher>.Instance.Dispatch(new OpenPopupExpandSlotEvent());
            // Expand all fills the slots to the 200 maximum shown in textMaxslot.
            TestGame.Click("PopupManager/popupExpandInventory/btnExpandAll");
            Assert.Equal(300, _player.GetValue(PlayerResourceType.Gem));
            Assert.Equal(200, _player.GetValue(PlayerResourceType.InventorySlot));
        }

        [Fact]
        public void WonItemsShowAsIconsWithoutTheAdButtonAndCloseTellsTheListeners()
        {
            var closed = TestGame.Dispatched<ClosePopupShowRewardEvent>();
            var items = new List<ItemIdWithvalue>
            {
                new ItemIdWithvalue { ItemId = 104, ItemValue = 2 },
                new ItemIdWithvalue { ItemId = 500, ItemValue = 7 }
            };

            // With the second argument true, the ad button stays hidden. A frame passes before the
            // icons are read.
            MessageBroker.Default.Publish(new OpenPopupShowRewardV1Event(items, true));
            Engine.Frame();

            var popup = TestGame.Find<PopupShowItemV1>("PopupManager/popupShowItem");
            // Icons follow the list order, so index 0 holds item 104 and index 1 shows its amount
            // 7 as text.
            var icons = TestGame.Find("PopupManager/popupShowItem/itemContainer").GetComponentsInChildren<IconVisualForReward>();
            Assert.Equal(2, icons.Length);
            Assert.Equal(104, icons[0].ItemData.ItemId);
            Assert.Equal("7", icons[1].transform.Find("itemValueText").GetComponent<Text>().text);
            Assert.False(TestGame.Find("PopupManager/popupShowItem/btnShowAds").activeSelf);
            // Close dispatches exactly one ClosePopupShowRewardEvent and hides the popup.
            popup.Close();
            Assert.Single(closed);
            Assert.False(popup.gameObject.activeSelf);
        }

        [Fact]
        public void SeveralRewardsAreRevealedOneByOne()
        {
            // Three rewards. The middle one is a hero reward, marked by ItemId -1 and carrying a
            // hero and a star.
            var rewards = new List<LuckySummonItem>
            {
                new LuckySummonItem { ItemId = 101, Value = 1 },
                new LuckySummonItem { ItemId = -1, HeroId = HeroId.Jug, HeroStar = 3 },
                new LuckySummonItem { ItemId = 105, Value = 1 }
            };

            // Right after publishing, only the first icon is active and the second is not yet.
            // After 0.5 s all three are filled, while a fourth child stays inactive.
            MessageBroker.Default.Publish(new OpenPopupMultilItem(rewards));
            var icons = TestGame.Find("PopupManager/popupShowMultiItem/uiContainer").transform;
            Assert.True(icons.GetChild(0).gameObject.activeSelf);
            Assert.False(icons.GetChild(1).gameObject.activeSelf);
            Engine.Wait(0.5f);

            // The hero reward's icon carries its HeroId rather than item data.
            Assert.Equal(HeroId.Jug, icons.GetChild(1).GetComponent<IconVisualForReward>().HeroId);
            Assert.Equal(105, icons.GetChild(2).GetComponent<IconVisualForReward>().ItemData.ItemId);
            Assert.False(icons.GetChild(3).gameObject.activeSelf);
            Assert.True(TestGame.Find("PopupManager/popupShowMultiItem/particle").activeSelf);
        }

        [Fact]
        public void BulkRegistrationPublishesTheStarAndCloses()
        {
            var picks = TestGame.Received<ItemBulkRegistrationEvent>();
            var picker = new GameObject("Bulk").AddComponent<PopupBulkRegistrationItem>();

            // Picking star 4 publishes one ItemBulkRegistrationEvent carrying 4 and hides the
            // picker.
            picker.OnPickItem(4);

            Assert.Equal(4, Assert.Single(picks).Star);
            Assert.False(picker.gameObject.activeSelf);
        }
    }
}
