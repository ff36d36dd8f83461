/*
 * Checks the summon screen's chests and reward popups from the main menu. The constructor opens
 * the menu, loads the summon screen and waits 0.2 s, so each test starts there. The tests open the
 * free and paid chests through clicks and read the dispatched events, inventory and gems. They
 * also drive a SummonBox directly to count hero fragments, and dispatch reward and popup events to
 * time the reveal.
 */
using System;
using System.Collections.Generic;
using Common.Utilities;
using GameEvent;
using GameEvent.Events;
using GameEvent.Events.LuckySummonBox;
using GameEvent.Events.Popup;
using GameEvent.Events.Reward;
using GameEvent.LuckySummonBox;
using Hero.Data;
using Hero.Manager;
using LuckySummon;
using Managers.Inventory;
using PlayerData;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class ChestTests
    {
        private const string Screen = "MainMenuManager/summonCanvas/";
        private readonly PlayerManager _player;
        private readonly InventoryManager _inventory;

        public ChestTests()
        {
            var menu = TestGame.Menu();
            _player = Singleton<PlayerManager>.Instance;
            _inventory = Singleton<InventoryManager>.Instance;
            menu.LoadScreenSummon();
            Engine.Wait(0.2f);
        }

        /// <summary>
        /// Reads a Text under the summon screen's path.
        /// </summary>
        private static string Text(string path) => TestGame.Find<Text>(Screen + path).text;

        [Fact]
        public void TheFreeChestOpensOnceItsCooldownHasPassedThenCountsDown()
        {
            // TestGame.Dispatched gives a collection the assertions read as the events of one type
            // dispatched after this call.
            var rewards = TestGame.Dispatched<GetSummonListRewardEvent>();
            var refreshes = TestGame.Dispatched<RefreshBoxUiEvent>();
            var quests = TestGame.Dispatched<ReportQuestDataEvent>();
            var messages = TestGame.Dispatched<OpenMessagePopupEvent>();
            Assert.Equal("FreeChest", Text("FreeBox/textGemValue"));
            Assert.Equal("Gives ten items of 3 to 6 stars", Text("GoldChest/textBoxDes"));
            Assert.Equal("200", Text("GoldChest/textGemValue"));

            TestGame.Click(Screen + "FreeBox/_btnOpenBox");
            var reward = Assert.Single(Assert.Single(rewards).ItemList);
            Assert.True(_inventory.GetItem(reward.ItemId).ItemValue >= reward.Value);
            Assert.Single(refreshes);
            Assert.Equal(QuestSystem.EQuestType.ChestSummon, Assert.Single(quests).QuestType);
            // The stored last free open, in ticks, must fall within the last minute.
            Assert.InRange(Singleton<LuckyBoxColdDownTimeData>.Instance.GetLastTimeFreeOpenOfBox(LuckyBoxType.FreeBox), DateTime.Now.Ticks - TimeHelper.OneMinute, DateTime.Now.Ticks);
            Engine.Wait(1.1f);
            // After 1.1 s the countdown shows 03h : 59m : 59s, so the free chest reopens four
            // hours after opening.
            Assert.Equal("03h : 59m : 59s", Text("FreeBox/_textColdDownTime"));

            // A second click inside the cooldown gives no reward and shows a message.
            TestGame.Click(Screen + "FreeBox/_btnOpenBox");
            Assert.Single(rewards);
            Assert.StartsWith("The free chest opens again in", Assert.Single(messages).Message);
        }

        [Fact]
        public void APaidChestSpendsItsGemsAndGivesItsRewardsWithTheStarGuarantee()
        {
            var rewards = TestGame.Dispatched<GetSummonListRewardEvent>();
            var messages = TestGame.Dispatched<Common.UI.Popup.ShowMessagePopup>();
            // 150 gems is short of the gold chest's 200, so confirming shows one message, gives
            // nothing and closes the popup.
            _player.SetResourceValue(PlayerResourceType.Gem, 150);

            TestGame.Click(Screen + "GoldChest/_btnOpenBox");
            Assert.Equal("200", Text("_goPopupConfirmBuy/_textGemValue"));
            Assert.Equal("box_gold", TestGame.Find<Image>(Screen + "_goPopupConfirmBuy/boxIcon").sprite.name);
            TestGame.Click(Screen + "_goPopupConfirmBuy/btnConfirm");
            Assert.Empty(rewards);
            Assert.Single(messages);
            Assert.False(TestGame.Find(Screen + "_goPopupConfirmBuy").activeSelf);

            // The silver chest leaves 50 of the 150 gems and gives five items. At least one must
            // be a real item (id 0 or more, not a hero entry) of 3 stars or more.
            TestGame.Click(Screen + "SilverChest/_btnOpenBox");
            TestGame.Click(Screen + "_goPopupConfirmBuy/btnConfirm");
            Assert.Equal(50, _player.GetValue(PlayerResourceType.Gem));
            var items = Assert.Single(rewards).ItemList;
            Assert.Equal(5, items.Count);
            var catalogue = Singleton<Database.DatabaseManager>.Instance.ItemDatabaseManager;
            Assert.Contains(items, item => item.ItemId >= 0 && catalogue.GetStar(item.ItemId) >= 3);
            Assert.False(TestGame.Find(Screen + "_goPopupConfirmBuy").activeSelf);
        }

        [Fact]
        public void AHeroIsGivenOnceAndThenAsFragments()
        {
            // Only the normal list has items: a 100 rate entry for Gyro, so every draw gives him.
            var box = new GameObject("Box").AddComponent<SummonBox>();
            box.SummonBoxData = new LuckySummonBoxData
            {
                NormalList = new LuckySummonItemList { Rate = 100, ItemList = new List<LuckySummonItem> { new LuckySummonItem { ItemId = -1, HeroId = HeroId.Gyro, HeroStar = 2 } } },
                RareList = new LuckySummonItemList(),
                LegendList = new LuckySummonItemList()
            };
            bool owned = Singleton<HeroManager>.Instance.IsContainHero(HeroId.Gyro);
            // Falls back to 0 when the inventory has no item 6002.
            int fragments = _inventory.GetItem(6002)?.ItemValue ?? 0;

            int first = box.GetItem().ItemId;
            var second = box.GetItem();

            Assert.True(Singleton<HeroManager>.Instance.IsContainHero(HeroId.Gyro));
            // A hero not yet owned comes first as himself (id -1) and then as 10 of item 6002. An
            // owned one gives 6002 both times, adding 20.
            Assert.Equal(owned ? 6002 : -1, first);
            Assert.Equal(6002, second.ItemId);
            Assert.Equal(fragments + (owned ? 20 : 10), _inventory.GetItem(6002).ItemValue);
        }

        [Fact]
        public void TheRevealBlocksInputThenShowsTheRewardsOneByOne()
        {
            var dispatcher = Singleton<EventDispatcher>.Instance;
            var one = new List<LuckySummonItem> { new LuckySummonItem { ItemId = 104, Value = 1 } };
            // One reward turns off the main raycaster until the reveal ends by 2.9 s, then shows
            // the single-item popup.
            dispatcher.Dispatch(new GetSummonListRewardEvent(one));
            Assert.False(TestGame.Find<GraphicRaycaster>(Screen + "mainRaycaster").enabled);
            Engine.Wait(2.9f);
            Assert.True(TestGame.Find<GraphicRaycaster>(Screen + "mainRaycaster").enabled);
            Assert.True(TestGame.Find("PopupManager/popupShowItem").activeSelf);

            var three = new List<LuckySummonItem> { one[0], new LuckySummonItem { ItemId = 101, Value = 2 }, new LuckySummonItem { ItemId = 500, Value = 1 } };
            // With three rewards the icons appear one by one: the third is still hidden at 2.9 s
            // and shown by 3.2 s.
            dispatcher.Dispatch(new GetSummonListRewardEvent(three));
            Engine.Wait(2.9f);
            var icons = TestGame.Find("PopupManager/popupShowMultiItem/uiContainer").transform;
            Assert.True(icons.GetChild(0).gameObject.activeSelf);
            Assert.False(icons.GetChild(2).gameObject.activeSelf);
            Engine.Wait(0.3f);
            Assert.True(icons.GetChild(2).gameObject.activeSelf);
        }

        [Fact]
        public void AHeroShowsInItsPopupAndACreepInItsOwn()
        {
            var closed = TestGame.Dispatched<ClosePopupShowRewardEvent>();
            Singleton<EventDispatcher>.Instance.Dispatch(new ShowPopupHero(HeroId.Enigma, 3, 1));
            Assert.Equal("Enigma", TestGame.Find<Text>("PopupManager/popupShowHero/heroVisualUiManager/textHeroName").text);
            Assert.Equal("idle", TestGame.Find<Spine.Unity.SkeletonGraphic>("PopupManager/popupShowHero/heroVisualUiManager/heroSkeleton").AnimationState.GetCurrent(0).Animation.Name);
            // Confirm dispatches exactly one close event and hides the hero popup.
            TestGame.Click("PopupManager/popupShowHero/btnConfirm");
            Assert.Single(closed);
            Assert.False(TestGame.Find("PopupManager/popupShowHero").activeSelf);

            // A PopupShowCreep refreshed with Golem fills its own name and icon.
            var creep = new GameObject("Creep").AddComponent<PopupShowCreep>();
            creep.Refresh(CreepSystem.Models.CreepId.Golem);
            Assert.Equal("Golem", TestGame.Find<Text>("Creep/creepSlotVisual/textName").text);
            Assert.Equal("creep_icon_Golem", TestGame.Find<Image>("Creep/creepSlotVisual/creepIcon").sprite.name);
        }
    }
}
