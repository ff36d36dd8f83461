/*
 * The storage screen, reward icons and skill attribute rows are checked against the objects they
 * draw. xUnit builds a new instance for each test, so the constructor opens a fresh menu over a
 * new save folder before every test. It stocks 1000 gold and three item stacks, then opens the
 * inventory screen. Each test finds UI objects by path from the scene root and presses buttons
 * through TestGame.Click, which advances one frame after each press. It then compares texts,
 * sprites, active flags, the player's gold and inventory, and the messages published or
 * dispatched.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Utilities;
using CreepSystem.Models;
using GameEvent.Events;
using GameEvent.Events.Common;
using GameEvent.Events.Inventory;
using Gameplay;
using Hero.Data;
using Inventory.UIControler;
using Inventory.UIControler.StoragePanel;
using Managers.Inventory;
using PlayerData;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class StorageScreenTests
    {
        private readonly InventoryManager _inventory;
        private readonly PlayerManager _player;

        public StorageScreenTests()
        {
            // Menu resets the save data, so the gold and items set below are the only stock these
            // tests start with.
            var menu = TestGame.Menu();
            _inventory = Singleton<InventoryManager>.Instance;
            _player = Singleton<PlayerManager>.Instance;
            _player.SetResourceValue(PlayerResourceType.Gold, 1000);
            _inventory.AddItem(101, 3);
            _inventory.AddItem(104, 2);
            _inventory.AddItem(500, 1);
            menu.LoadScreenInventory();
            // Loading the inventory screen takes time, so the wait lets its slots fill before any
            // test reads them.
            Engine.Wait(0.2f);
        }

        /// <summary>
        /// Each path starts at the MainMenuManager root object, which TestGame.Find matches by
        /// name.
        /// </summary>
        private const string Screen = "MainMenuManager/inventoryScene/";

        [Fact]
        public void EachSlotDrawsItsItemsStarsInItsOwnStarBar()
        {
            int Stars(int slot)
            {
                var bar = TestGame.Find(Screen + "itemContainer/slot" + slot + "/starbarManager").transform;
                // Only active star children count, so a bar with hidden spare stars still reports
                // the star count the slot shows.
                return Enumerable.Range(0, bar.childCount).Count(i => bar.GetChild(i).gameObject.activeSelf);
            }

            Assert.Equal(3, Stars(1));
            Assert.Equal(1, Stars(2));
        }

        [Fact]
        public void PickedItemsShowTheirGoldAndAreSoldAfterConfirmation()
        {
            var picker = TestGame.Find<Toggle>(Screen + "pickMultiItem/_goToogSell");
            picker.isOn = true;
            TestGame.Click(Screen + "itemContainer/slot1/button");
            TestGame.Click(Screen + "itemContainer/slot2/button");
            // Two picks give 260 and dropping slot2 leaves 200, so slot1 is worth 200 and slot2 is
            // worth 60.
            Assert.Equal("+ 260", TestGame.Find<Text>(Screen + "pickMultiItem/_textGold").text);
            TestGame.Click(Screen + "itemContainer/slot2/button");
            Assert.Equal("+ 200", TestGame.Find<Text>(Screen + "pickMultiItem/_textGold").text);

            TestGame.Click(Screen + "pickMultiItem/_goBtnCancel");
            Assert.Empty(TestGame.Find<PickMultiItem>(Screen + "pickMultiItem").SelectedItemList);
            Assert.Equal(StorageState.Normal, StorageUi.Instance.CurrentState);

            // Cancel cleared the picks, so only slot1 is picked this time.
            picker.isOn = true;
            TestGame.Click(Screen + "itemContainer/slot1/button");
            TestGame.Click(Screen + "pickMultiItem/_goBtnSell");
            Assert.Equal("+ 200", TestGame.Find<Text>(Screen + "sellItemPopup/_textGold").text);
            Assert.Equal("3★ Steel Shield", TestGame.Find<Text>(Screen + "sellItemPopup/_textItemName").text);
            TestGame.Click(Screen + "sellItemPopup/btnConfirm");

            // Selling slot1's 200 gold raises 1000 to 1200. Item 104 is gone, while item 101 keeps
            // its count of 3.
            Assert.Equal(1200, _player.GetValue(PlayerResourceType.Gold));
            Assert.Null(_inventory.GetItem(104));
            Assert.Equal(3, _inventory.GetItem(101).ItemValue);
            // Selling slot1's stack leaves one stack, so slot2 is hidden.
            Assert.False(TestGame.Find(Screen + "itemContainer/slot2").activeSelf);
        }

        [Fact]
        public void QuickSellPicksByStarAndClosingRefreshesTheStorage()
        {
            // The listener is added before the popup opens, so it also counts anything dispatched
            // on confirm as well as on close.
            var refreshed = TestGame.Dispatched<RefreshInventory>();
            MessageBroker.Default.Publish(new OpenQuickSellPopup());
            TestGame.Find<Toggle>(Screen + "quickSellPopup/container/star0").isOn = true;
            TestGame.Find<Toggle>(Screen + "quickSellPopup/sellExpItemToggle").isOn = true;

            TestGame.Click(Screen + "quickSellPopup/btnConfirm");

            Assert.Equal("Sell Items", TestGame.Find<Text>(Screen + "sellItemPopup/_textItemName").text);
            Assert.Equal("+ 70", TestGame.Find<Text>(Screen + "sellItemPopup/_textGold").text);
            // The popup is opened again so that btnClose can be clicked, since Click asserts the
            // button is active.
            MessageBroker.Default.Publish(new OpenQuickSellPopup());
            TestGame.Click(Screen + "quickSellPopup/btnClose");
            Assert.Single(refreshed);
        }

        [Fact]
        public void RewardIconsShowItemsHeroesCreepsSpellsAndMaterials()
        {
            var icon = new GameObject("Icon").AddComponent<IconVisualForReward>();
            var next = TestGame.Received<GoNextRewardItem>();
            // Every icon part is found under the new root object named Icon.
            Text Text(string name) => TestGame.Find<Text>("Icon/" + name);

            icon.ShowIcon(GameRewardType.Item, 106, 4);
            Assert.Equal("4", Text("itemValueText").text);
            Assert.Equal("icon_106", TestGame.Find<Image>("Icon/itemIcon").sprite.name);
            // The effect object is checked one frame after ShowIcon, which gives it that frame to
            // become active.
            Engine.Frame();
            Assert.True(TestGame.Find("Icon/effectObject").activeSelf);

            // For a hero the third argument sets both the level text and the star background, and
            // the checks expect 305 to show as Lv.5 on a three-star background.
            icon.ShowIcon(GameRewardType.Hero, (int)HeroId.Lina, 305);
            Engine.Frame();
            Assert.Equal("Lv.5", Text("levelText").text);
            Assert.Equal("hero_icon_Lina", TestGame.Find<Image>("Icon/heroIcon").sprite.name);
            Assert.Equal("hero_bg_star3", TestGame.Find<Image>("Icon/heroIconBg").sprite.name);
            Assert.False(TestGame.Find("Icon/itemVisualObj").activeSelf);

            icon.ShowIcon(GameRewardType.Creep, (int)CreepId.Golem, 1);
            Assert.Equal("creep_icon_Golem", TestGame.Find<Image>("Icon/itemIcon").sprite.name);
            icon.ShowIcon(GameRewardType.Spell, (int)SpellType.Freeze, 1);
            Assert.Equal("spell_icon_Freeze", TestGame.Find<Image>("Icon/itemIcon").sprite.name);

            var material = Singleton<Database.DatabaseManager>.Instance.ItemDatabaseManager.GetItemById(104);
            // The shared database item is set to 1 owned. Against 2 needed, the text reads 1/2 in
            // red.
            material.ItemValue = 1;
            icon.ShowMaterialIcon(material, 2);
            Assert.Equal("1/2", Text("itemValueText").text);
            Assert.Equal(Color.red, Text("itemValueText").color);

            icon.OnItemDisplayed();
            // The list subscribed before the call, and Single requires exactly one
            // GoNextRewardItem within 0.15 s.
            Engine.Wait(0.15f);
            Assert.Single(next);
        }

        [Fact]
        public void ASkillAttributeRowShowsItsKeyAndValueAndHides()
        {
            var row = new GameObject("Row").AddComponent<SkillAttributeItem>();

            row.RefreshUi(new VisualSkillDataConfig { key = "Damage", value = "120" });
            // The texts are read after the row is hidden, so hiding must not clear what RefreshUi
            // wrote.
            row.IsActive = false;

            Assert.Equal("Damage", TestGame.Find<Text>("Row/_textAttribute").text);
            Assert.Equal("120", TestGame.Find<Text>("Row/_textAttributeCurrentLevel").text);
            Assert.False(row.gameObject.activeSelf);
        }
    }
}
