/*
 * Exercises the in-app store and the shop screens reached from the main menu: pack delivery,
 * special packs, subscriptions, flash sales and resource purchases. The constructor takes
 * InappPurchaseManager from GameSingleton after the menu loads and runs one frame. A purchase call
 * only opens an order. Deliver then grants the pack, and the Order class records each result code
 * the store reports.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Common.Utilities;
using Database;
using GameEvent;
using GameEvent.Events;
using GameEvent.Events.Common;
using GameEvent.Events.HeroShop;
using GameEvent.Events.Notification;
using GameEvent.Events.Popup;
using Managers.Inventory;
using PlayerData;
using SaleSystem;
using Scene_Main_Menu.Special_Shop;
using Scene_Main_Menu.Special_Shop.Data;
using Services;
using Subscription.Logic;
using UniRx;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class ShopTests
    {
        private readonly PlayerManager _player;
        private readonly InappPurchaseManager _store;

        /// <summary>
        /// Records every result code passed to ReceiveResult in arrival order, so a test can
        /// compare the whole sequence.
        /// </summary>
        private sealed class Order : IAPOrder
        {
            public readonly List<int> Results = new List<int>();

            public void ReceiveResult(int resultCode) => Results.Add(resultCode);
        }

        public ShopTests()
        {
            TestGame.Menu();
            _player = Singleton<PlayerManager>.Instance;
            _store = GameSingleton.Instance.InappPurchaseManager;
            Engine.Frame();
        }

        /// <summary>As the store would after a paid purchase of the product that the pack key names.</summary>
        private void Deliver(object packKey) => StoreStandIn.DeliverForTest(_store.GetProductMetadata(packKey).localizedTitle);

        [Fact]
        public void TheStorePricesEveryProductAndAnswersEveryPurchaseUnpaid()
        {
            // Only two cover events are expected over the whole test. The unknown pack and the
            // restore therefore raise none beyond the first purchase's.
            var covers = TestGame.Dispatched<ShowProcessCoverEvent>();
            var order = new Order();
            int gems = _player.GetValue(PlayerResourceType.Gem);
            // A known pack gives its localized price, and an unknown key gives an empty string.
            Assert.Equal("$0.99", _store.GetLocalizePriceString(InappPurchaseManager.packGem1));
            Assert.Equal("", _store.GetLocalizePriceString("no such pack"));

            // Without a delivery, the order is answered once with FAILED on the next frame, the
            // process cover hides and no Gem is added.
            _store.BuyConsumable(InappPurchaseManager.packGem1, order, new ResourceShopItem { Type = PlayerResourceType.Gem, Value = 60 });
            Assert.True(covers[0].IsShow);
            Assert.True(TestGame.Find("ScreenCoverManager/coverInProcess").activeSelf);
            Engine.Frame();
            Assert.Equal(new[] { PURCHASE_RESULT.FAILED }, order.Results);
            Assert.False(TestGame.Find("ScreenCoverManager/coverInProcess").activeSelf);
            Assert.Equal(gems, _player.GetValue(PlayerResourceType.Gem));

            _store.BuyNonConsumable("no such pack", order);
            _store.RestorePurchases();
            Engine.Frame();
            Assert.Equal(2, covers.Count);
        }

        [Fact]
        public void ADeliveredPackGrantsWhatItHolds()
        {
            int gold = _player.GetValue(PlayerResourceType.Gold);
            var subscriptions = Singleton<SubscriptionManager>.Instance;
            // The subscription's database entry is passed as the item to grant. After delivery the
            // subscription counts as purchased.
            _store.BuyNonConsumable(SubscriptionType.GoldSubscription7, null, subscriptions.GetSubDatabase(SubscriptionType.GoldSubscription7));
            Engine.Frame();
            Deliver(SubscriptionType.GoldSubscription7);
            Assert.True(subscriptions.IsPurchaseSubscription(SubscriptionType.GoldSubscription7));

            // Gold rises by exactly the pack's 20000 once the pack is delivered.
            _store.BuyConsumable(InappPurchaseManager.packGold2, null, new ResourceShopItem { Type = PlayerResourceType.Gold, Value = 20000 });
            Deliver(InappPurchaseManager.packGold2);
            Assert.Equal(gold + 20000, _player.GetValue(PlayerResourceType.Gold));

            // Delivering PackList[0] puts 5 of item 500 in the inventory, yet its buy count stays
            // 0. The next test raises that count through the detail popup's order.
            var exp = ((SpecialItemData)SceneData.SharedAsset(typeof(SpecialItemData))).PackList[0];
            _store.BuyConsumable(exp.packId, null, exp);
            Deliver(exp.packId);
            Assert.Equal(5, Singleton<InventoryManager>.Instance.GetItem(500).ItemValue);
            Assert.Equal(0, _player.GetDatabase().PlayerResources.GetPackageBuyCount(SpecialPackage.PackExp));
        }

        [Fact]
        public void ASpecialPackIsCountedOnceWhenItsPopupsOrderSucceeds()
        {
            var exp = ((SpecialItemData)SceneData.SharedAsset(typeof(SpecialItemData))).PackList[0];
            // The detail popup is opened for the pack first. Its SUCCESS result, together with the
            // delivery, brings the buy count to exactly 1.
            MessageBroker.Default.Publish(new ShowPanelDetailItemSpecialEvent(exp));
            Engine.Frame();
            // As the store's ProcessPurchase does with a valid receipt: the pack is delivered, then its order succeeds.
            exp.OnPurchaseCompleted();
            TestGame.Find<Scene_Main_Menu.Special_Shop.Special.SpecialItemDetailPanelUiHandler>("PopupManager/specialItemDetail").ReceiveResult(PURCHASE_RESULT.SUCCESS);

            Assert.Equal(1, _player.GetDatabase().PlayerResources.GetPackageBuyCount(SpecialPackage.PackExp));
        }

        [Fact]
        public void TheSubscriptionPanelPagesClaimsOnceADayAndResetsWhenFinished()
        {
            var shown = TestGame.Received<OpenPopupShowRewardV1Event>();
            // The panel opens on the Gem week package. Next shows the month package with 30 day
            // items, and Prev returns to the week.
            TestGame.Click("MainMenuManager/canvasUIVillage/btnSubscription");
            string panel = "PopupManager/subscriptionPanel/";
            Assert.Equal("Gem week", TestGame.Find<Text>(panel + "packageNameText").text);
            Assert.Equal("Benefit 300 %", TestGame.Find<Text>(panel + "bonusBenefitText").text);
            TestGame.Click(panel + "btnNext");
            Assert.Equal("Gem month", TestGame.Find<Text>(panel + "packageNameText").text);
            Assert.Equal(30, TestGame.Find(panel + "itemContainer").GetComponentsInChildren<Subscription.Ui.SubscriptionItemUi>().Length);
            TestGame.Click(panel + "btnPrev");

            var subscriptions = Singleton<SubscriptionManager>.Instance;
            // After the purchase, day 1's claim button is live. Claiming grants 50 Gem, sets
            // progress to 1 and the claim time to today's midnight ticks, and shows one reward
            // popup. It also hides day 1's button and leaves day 2's button disabled.
            subscriptions.OnPurchaseSubScription(SubscriptionType.GemSubscription7);
            var day1 = TestGame.Find(panel + "itemContainer").transform.GetChild(0);
            Assert.True(day1.Find("btnClaim").GetComponent<Button>().interactable);
            int gems = _player.GetValue(PlayerResourceType.Gem);
            TestGame.Click(panel + "itemContainer/itemUiPrefab/btnClaim");
            Assert.Equal(gems + 50, _player.GetValue(PlayerResourceType.Gem));
            Assert.Equal(1, subscriptions.GetProgress(SubscriptionType.GemSubscription7));
            Assert.Equal(DateTime.Today.Ticks, subscriptions.GetLastTimeClaimReward(SubscriptionType.GemSubscription7));
            Assert.Equal(196, Assert.Single(shown).Items[0].ItemId);
            Assert.False(day1.Find("btnClaim").gameObject.activeSelf);
            Assert.False(TestGame.Find(panel + "itemContainer").transform.GetChild(1).Find("btnClaim").GetComponent<Button>().interactable);

            // Setting progress to 6 on the week subscription ends it: it no longer counts as
            // purchased, and its progress returns to 0.
            subscriptions.SetProgress(SubscriptionType.GemSubscription7, 6);
            Assert.False(subscriptions.IsPurchaseSubscription(SubscriptionType.GemSubscription7));
            Assert.Equal(0, subscriptions.GetProgress(SubscriptionType.GemSubscription7));
            TestGame.Click(panel + "btnClose");
            // The panel is inactive one second after Close is clicked.
            Engine.Wait(1f);
            Assert.False(TestGame.Find(panel.TrimEnd('/')).activeSelf);
        }

        [Fact]
        public void FlashSalesAreStoredAndTheirPopupsShowLiveEvents()
        {
            var messages = TestGame.Received<OpenMessagePopupEvent>();
            var sales = Singleton<SaleManager>.Instance;
            // With no stored sale, the button brings up a single message popup instead of the sale
            // list.
            TestGame.Click("MainMenuManager/canvasUIVillage/btnFlashSale");
            Assert.Equal("No sale event", Assert.Single(messages).Message);

            var item = new ResourceSaleItem { PackId = InappPurchaseManager.saleGem1, Type = PlayerResourceType.Gem, Value = 500, SaleValue = 20 };
            var sale = new ResourceSaleEvent { EventId = "flash1", EventEndDate = DateTime.Now.AddHours(2).Ticks, ListSaleItem = new List<ResourceSaleItem> { item } };
            // The first notification ends at tick 1, long past, and has no items. The live one
            // with the same id follows, and only one event is kept, written to saleevents.dat in
            // the save folder.
            sales.OnGetSaleResourceDataFromNotifi(new ResourceSaleEvent { EventId = "flash1", EventEndDate = 1, ListSaleItem = new List<ResourceSaleItem>() });
            sales.OnGetSaleResourceDataFromNotifi(sale);
            Assert.Equal(1, sales.GetTotalEvent());
            Assert.True(File.Exists(Path.Combine(TestGame.SaveFolder, "saleevents.dat")));

            var badges = TestGame.Received<OnSetNotificationValueEvent>();
            // Toggling the button off and on is expected to publish a FlashSale badge count of 1.
            TestGame.Find("MainMenuManager/canvasUIVillage/btnFlashSale").SetActive(false);
            TestGame.Find("MainMenuManager/canvasUIVillage/btnFlashSale").SetActive(true);
            Assert.Contains(badges, b => b.Category == NotiCategory.FlashSale && b.Value == 1);
            TestGame.Click("MainMenuManager/canvasUIVillage/btnFlashSale");
            // After 1.1 s the sale popup shows its card: value 500 and discount -20%. The
            // remaining time starts at 01h : 59m, because part of the two hours has already
            // passed.
            Engine.Wait(1.1f);

            var popup = GameObject.FindObjectOfType<SaleSystem.Ui.ResourceSalePopupUi>();
            var card = popup.GetComponentInChildren<SaleSystem.Ui.ResourceSaleCardUi>();
            Assert.Equal("500", card.transform.Find("packValue").GetComponent<Text>().text);
            Assert.Equal("-20%", card.transform.Find("saleTextValue").GetComponent<Text>().text);
            Assert.Equal("pack_salegem1", card.transform.Find("packIcon").GetComponent<Image>().sprite.name);
            Assert.StartsWith("Event end:01h : 59m", popup.transform.Find("textEventTime").GetComponent<Text>().text);
        }

        [Fact]
        public void TheSpecialShopSwitchesTabsAndListsItsPacks()
        {
            var menu = TestGame.Menu();
            // A zero reset tick makes the daily reset due, so loading the shop refills BuyStamina
            // from 1 to 10.
            _player.GetDatabase().PlayerResources.LastTimeResetChanceBuyStamina = 0;
            _player.SetResourceValue(PlayerResourceType.BuyStamina, 1);
            menu.LoadScreenShop();
            Engine.Wait(0.3f);
            Assert.Equal(10, _player.GetValue(PlayerResourceType.BuyStamina));
            string shop = "MainMenuManager/canvasShop/SpecialShop/";
            var panel = TestGame.Find<SpecialShopPanelManager>("MainMenuManager/canvasShop/SpecialShop");

            Assert.Equal("1/1", TestGame.Find(shop + "panelSpecial/container").transform.GetChild(3).Find("buyCount").GetComponent<Text>().text);
            // Switching to the Gem tab shows the resource panel, hides the special panel and moves
            // the glow image under the Gem button.
            panel.OpenSubPanel(SpecialShopTab.Gem);
            Assert.True(TestGame.Find(shop + "panelResource").activeSelf);
            Assert.False(TestGame.Find(shop + "panelSpecial").activeSelf);
            Assert.Equal(TestGame.Find(shop + "rect_btnGem").transform, TestGame.Find(shop + "rect_btnGem/rect_GlowImage").transform.parent);
            Assert.Equal("300 Gem: $1.99", TestGame.Find<Text>(shop + "resourceUihandle/container/slot1").text);

            // PackList[3]'s detail lists a resource of 500 first and the Dragon Blade item second.
            var newbie = ((SpecialItemData)SceneData.SharedAsset(typeof(SpecialItemData))).PackList[3];
            MessageBroker.Default.Publish(new ShowPanelDetailItemSpecialEvent(newbie));
            Engine.Frame();
            var detail = TestGame.Find("PopupManager/specialItemDetail/container").transform;
            Assert.Equal("500", detail.GetChild(0).Find("itemValue").GetComponent<Text>().text);
            Assert.Equal("Dragon Blade", detail.GetChild(1).Find("itemName").GetComponent<Text>().text);

            var messages = TestGame.Received<OpenMessagePopupEvent>();
            // With zero inventory slots, the buy button refuses with one full-inventory message.
            _player.SetResourceValue(PlayerResourceType.InventorySlot, 0);
            TestGame.Click("PopupManager/specialItemDetail/buyButton");
            Assert.Equal("The inventory is full", Assert.Single(messages).Message);
            TestGame.Click(shop + "btnClose");
            // The shop canvas is inactive one second after Close is clicked.
            Engine.Wait(1f);
            Assert.False(TestGame.Find("MainMenuManager/canvasShop").activeSelf);
        }

        [Fact]
        public void AMagicShopSlotAndAGemResourcePackShowAndSell()
        {
            var slot = new GameObject("Slot").AddComponent<MainMenu.SlotItemMagicShop>();
            // The slot shows item 104's name, the price 150, the sold mark for the final true and
            // a price icon named after 196.
            slot.PresentSlotItem(104, 2, 196, 150, true);
            Assert.Equal("Steel Shield", TestGame.Find<Text>("Slot/textItemName").text);
            Assert.Equal("150", TestGame.Find<Text>("Slot/textItemPrice").text);
            Assert.True(TestGame.Find("Slot/soldMark").activeSelf);
            Assert.Equal("icon_196", TestGame.Find<Image>("Slot/imgPriceType").sprite.name);

            _player.SetResourceValue(PlayerResourceType.Gem, 100);
            _player.SetResourceValue(PlayerResourceType.Stamina, 5);
            _player.SetResourceValue(PlayerResourceType.Power, 5);
            var popup = new GameObject("Buy").AddComponent<PopupConfirmBuyResource>();
            // Buying 60 Stamina for 30 Gem gives Gem 100 - 30 = 70 and Stamina 5 + 60 = 65. Power
            // dropping from 5 to 4 is also expected.
            popup.item = new ResourceShopItem { Type = PlayerResourceType.Stamina, Value = 60, PaymentType = PaymentType.Gem, PayValue = 30 };
            // Refresh fills the texts from item, and a frame passes before they are read.
            popup.Refresh();
            Engine.Frame();
            Assert.Equal("Purchase 60 Stamina?", TestGame.Find<Text>("Buy/textContent").text);
            Assert.Equal("30", TestGame.Find<Text>("Buy/textPrice").text);
            TestGame.Click("Buy/btnConfirm");
            Assert.Equal(70, _player.GetValue(PlayerResourceType.Gem));
            Assert.Equal(65, _player.GetValue(PlayerResourceType.Stamina));
            Assert.Equal(4, _player.GetValue(PlayerResourceType.Power));
        }
    }
}
