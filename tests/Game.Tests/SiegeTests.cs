/*
 * Drives the CongThanh screens from the main menu: the map list, the preparation panel, team
 * picking, the shop and tower upgrades. Each test loads the menu and reaches CTManager, the hero
 * database and PlayerManager through their singletons. Own gives the test heroes, and OpenMap
 * opens a map's preparation panel. The UI is read and clicked by scene path under the Screen,
 * Prepare and Upgrade prefixes. Private state the UI does not expose is read or set through
 * reflection.
 */
using System;
using System.Collections.Generic;
using Common.Utilities;
using CongThanhChien.TowerSystem;
using CongThanhChien.TowerSystem.Models;
using CongThanhChien.TowerSystem.UiControler;
using CongThanhChien.TowerSystem.UiControler.CTShop;
using CongThanhChien.TowerSystem.UiControler.Upgrade_skill;
using CongThanhChien.TowerSystem.UiControler.UpgradeTower;
using Assets.Scripts.CongThanhChien.TowerSystem.UiControler.UpgradeTower;
using Database;
using GameEvent.Events;
using GameEvent.Events.Popup;
using GameEvent.Events.Reward;
using Gameplay;
using Hero.Data;
using Hero.Manager;
using HedgehogTeam.EasyTouch;
using Managers.Inventory;
using PlayerData;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class SiegeTests
    {
        /// <summary>
        /// Prepare nests inside Screen. The trailing slash is trimmed when a panel itself, rather
        /// than one of its children, is looked up.
        /// </summary>
        private const string Screen = "MainMenuManager/canvasCongThanh/";
        private const string Prepare = Screen + "preparePanelUi/";
        private const string Upgrade = "MainMenuManager/canvasCtTowerUpgrade/";
        private readonly MainMenu.MainMenuManager _menu;
        private readonly PlayerManager _player;
        private readonly HeroDatabaseManager _heroes;
        private readonly CTManager _ct;

        public SiegeTests()
        {
            _menu = TestGame.Menu();
            _player = Singleton<PlayerManager>.Instance;
            _heroes = Singleton<DatabaseManager>.Instance.HeroDatabaseManager;
            _ct = Singleton<CTManager>.Instance;
        }

        private static string Text(string path) => TestGame.Find<Text>(path).text;

        /// <summary>
        /// Adds each listed hero to HeroManager, building it with GetHero and the fixed arguments 2
        /// and 4.
        /// </summary>
        private void Own(params HeroId[] heroIds)
        {
            foreach (var heroId in heroIds)
            {
                Singleton<HeroManager>.Instance.AddHero(_heroes.GetHero(heroId, 2, 4));
            }
        }

        /// <summary>
        /// Loads the map screen and waits 0.2 s. It then clicks the icon under positionIconMapList
        /// plus the map id and runs a frame before the panel is read.
        /// </summary>
        private void OpenMap(int mapId)
        {
            _menu.LoadScreenCongThanh();
            Engine.Wait(0.2f);
            TestGame.Find<CTMapItemUi>(Screen + "positionIconMapList" + mapId + "/mapIconPrefab").OnClicked();
            Engine.Frame();
        }

        [Fact]
        public void TheMapScreenLocksLaterMapsAndFillsTheTeamWithRestedHeroes()
        {
            Own(HeroId.Axe, HeroId.Jug);
            // Resetting play counts and then entering battle with Jug twice uses up both of Jug's
            // lives. Lina shows two lifeOff marks after the same two entries below. So only Axe is
            // placed in the five-slot team, and the other slots stay None.
            _ct.CheckTimeAndResetHeroPlayCount();
            _ct.OnHeroesEnterBattle(new List<HeroId> { HeroId.Jug, HeroId.Jug });
            _menu.LoadScreenCongThanh();
            Engine.Wait(0.2f);
            // Map 0 is labelled Map 1 and unlocked, while map 2 shows its lock.
            Assert.Equal("Map 1", Text(Screen + "positionIconMapList0/mapIconPrefab/mapNameText"));
            Assert.False(TestGame.Find(Screen + "positionIconMapList0/mapIconPrefab/lockObj").activeSelf);
            Assert.True(TestGame.Find(Screen + "positionIconMapList2/mapIconPrefab/lockObj").activeSelf);
            Assert.Equal(new List<HeroId> { HeroId.Axe, HeroId.None, HeroId.None, HeroId.None, HeroId.None }, _heroes.GetTeam(TeamId.CongThanhChien));
        }

        [Fact]
        public void AMapsPreparationShowsTheCostBothSidesAndItsName()
        {
            // The only owned hero, Lina, fills the ally preview's first icon and leaves the second
            // icon hidden.
            Own(HeroId.Lina);
            OpenMap(0);
            Assert.True(TestGame.Find(Prepare.TrimEnd('/')).activeSelf);
            // The cost of 10 shown here is the Stamina spent when a siege starts later.
            Assert.Equal("10", Text(Prepare + "textPowerValueToPlay"));
            Assert.Equal("Map 1", Text(Prepare + "mapIdText"));
            Assert.Equal("hero_icon_Lina", TestGame.Find<Image>(Prepare + "allyTeamPreview/teamPreview/heroIcons0/heroIcon").sprite.name);
            Assert.False(TestGame.Find(Prepare + "allyTeamPreview/teamPreview/heroIcons1").activeSelf);
            Assert.Equal("stone_capital_1", TestGame.Find<Image>(Prepare + "allyTeamPreview/capitalUi/visual").sprite.name);
            Assert.Equal("Lv.0", Text(Prepare + "enemyTeamPreview/towerUi/levelText"));
            Assert.Equal("enemy_stone_capital_1", TestGame.Find<Image>(Prepare + "enemyTeamPreview/capitalUi/visual").sprite.name);
            Assert.Equal("hero_icon_Jug", TestGame.Find<Image>(Prepare + "enemyTeamPreview/teamPreview/heroIcons1/heroIcon").sprite.name);

            TestGame.Click(Prepare + "closeButton");
            Engine.Wait(1f);
            Assert.False(TestGame.Find(Prepare.TrimEnd('/')).activeSelf);
        }

        [Fact]
        public void StartingASiegeSpendsTheCostFillsTheBattleAndLoadsIt()
        {
            var popups = TestGame.Received<OpenMessagePopupEvent>();
            var shortages = TestGame.Dispatched<OpenPopupOutOfResource>();
            OpenMap(0);
            var panel = TestGame.Find<CTPreparePanelUi>(Prepare.TrimEnd('/'));
            panel.PrepareDataAndPlay();
            // With nobody in the team, starting is refused with the setup message.
            Assert.Equal("Setup your team before start!", Assert.Single(popups).Message);

            Own(HeroId.Gyro);
            // Gyro is placed in the team directly. With 5 Stamina, below the cost of 10, the start
            // raises one out-of-resource event for Stamina.
            _heroes.SetHeroToBossTeam(TeamId.CongThanhChien, HeroId.Gyro);
            _player.SetResourceValue(PlayerResourceType.Stamina, 5);
            panel.PrepareDataAndPlay();
            Assert.Equal(PlayerResourceType.Stamina, Assert.Single(shortages).ResourceType);

            _player.SetResourceValue(PlayerResourceType.Stamina, 30);
            // At 30 Stamina the start spends 10 and counts one play for Gyro. It writes the battle
            // setup into the gameplay assets that are then loaded from Resources.
            panel.PrepareDataAndPlay();
            Assert.Equal(20, _player.GetValue(PlayerResourceType.Stamina));
            Assert.Equal(1, _ct.GetHeroPlayCount(HeroId.Gyro));
            var parameters = Resources.Load<GameplayParameters>("Data/Gameplay/Gameplay Parameters");
            var ally = Resources.Load<PartyDataGameplay>("Data/Gameplay/Ally Party");
            var enemy = Resources.Load<PartyDataGameplay>("Data/Gameplay/Enemy Party");
            Assert.Equal(GameMode.ARAM_Campaign, parameters.GameMode);
            Assert.Equal(192, parameters.ListWinReward[0].rewardID);
            Assert.Equal(HeroId.Gyro, Assert.Single(ally.listHeroes).HeroID);
            Assert.Equal(TowerId.StoneTower, ally.turretData.Id);
            Assert.Equal(6000, ally.nexusData.BaseStats.Health);
            Assert.Equal(2, enemy.listHeroes.Count);
            Assert.Equal(3, enemy.listCreeps.Count);
            Engine.Wait(1f);
            // After 1 s the Gameplay scene is the active one.
            Assert.Equal("Gameplay", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void TheSiegeTeamTakesTapsAutoFillsAndSelectsAHero()
        {
            var popups = TestGame.Received<OpenMessagePopupEvent>();
            Own(HeroId.Axe, HeroId.Lina);
            _ct.CheckTimeAndResetHeroPlayCount();
            _ct.OnHeroesEnterBattle(new List<HeroId> { HeroId.Lina, HeroId.Lina });
            OpenMap(0);
            TestGame.Find<CTPreparePanelUi>(Prepare.TrimEnd('/')).OpenPickTeamPanel();
            Engine.Frame();
            var bar = Prepare + "pickTeamPanel/heroIconContainer/";
            var first = TestGame.Find<CTHeroIcon>(bar + "heroIconPrefap");
            // Axe, still rested, comes first in the bar and is marked as in the team.
            Assert.Equal(HeroId.Axe, first.heroId);
            Assert.True(TestGame.Find(bar + "heroIconPrefap/heroInTeamMark").activeSelf);

            // Tapping a hero that is in the team takes it out.
            TestGame.Find<QuickTap>(bar + "heroIconPrefap/tapHandler").Tap();
            Assert.False(_heroes.IsHeroInTeam(TeamId.CongThanhChien, HeroId.Axe));
            var tired = TestGame.Find(bar.TrimEnd('/')).GetComponentsInChildren<CTHeroIcon>()[1];
            Assert.Equal(HeroId.Lina, tired.heroId);
            // Lina played twice today, so both her life images show lifeOff, and tapping her only
            // brings up the rest message.
            var lives = Array.FindAll(tired.GetComponentsInChildren<Image>(), image => image.name.StartsWith("lifeUiList"));
            Assert.Equal(2, lives.Length);
            Assert.All(lives, image => Assert.Equal("lifeOff", image.sprite.name));
            tired.GetComponentInChildren<QuickTap>().Tap();
            Assert.Equal("This hero needs a break, try again tomorrow!", Assert.Single(popups).Message);

            // Auto-setup skips the tired Lina, so only Axe returns to the team.
            TestGame.Find<CTPickHeroHandler>(Prepare + "pickTeamPanel").AutoSetupBossTeam();
            Assert.Equal(new List<HeroId> { HeroId.Axe, HeroId.None, HeroId.None, HeroId.None, HeroId.None }, _heroes.GetTeam(TeamId.CongThanhChien));
            // Clicking an icon, unlike tapping it, opens the hero popup even for a tired hero.
            tired.OnIconClicked();
            Assert.True(TestGame.Find("PopupManager/popupShowHero").activeSelf);
            Assert.Equal("Lina", Text("PopupManager/popupShowHero/heroVisualUiManager/textHeroName"));
        }

        [Fact]
        public void TheSiegeHighlightMarksTheSelectedHeroAndFollowsItWhenTheTeamChanges()
        {
            Own(HeroId.Axe, HeroId.Lina);
            _ct.CheckTimeAndResetHeroPlayCount();
            OpenMap(0);
            TestGame.Find<CTPreparePanelUi>(Prepare.TrimEnd('/')).OpenPickTeamPanel();
            Engine.Frame();
            var icons = TestGame.Find(Prepare + "pickTeamPanel/heroIconContainer").GetComponentsInChildren<CTHeroIcon>();
            var selected = icons[0].heroId;
            // The highlight is a private RectTransform, read through reflection by its field name.
            var highlight = (RectTransform)typeof(CTPickHeroHandler).GetField("iconHightlight", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .GetValue(TestGame.Find<CTPickHeroHandler>(Prepare + "pickTeamPanel"));
            // An icon counts as marked when the highlight is parented to its heroSelectedMark.
            Func<CTHeroIcon> marked = () => Array.Find(icons, icon => highlight.parent == icon.heroSelectedMark);
            Assert.Same(icons[0], marked());
            Assert.True(highlight.gameObject.activeSelf);

            // Tapping the first icon changes which hero it shows. The highlight moves to whichever
            // icon now shows the hero that was selected before.
            icons[0].GetComponentInChildren<QuickTap>().Tap();
            Assert.NotEqual(selected, icons[0].heroId);
            Assert.Equal(selected, marked().heroId);
        }

        [Fact]
        public void TheSiegeShopCountsHoursInItsCountdown()
        {
            _menu.LoadScreenCongThanh();
            Engine.Wait(0.2f);
            TestGame.Find<CTSceneContronler>(Screen.TrimEnd('/')).ShowShop();
            Engine.Wait(0.2f);
            // The next reset time lives in CTManager's private _data and is set two hours ahead
            // through reflection.
            var data = typeof(CTManager).GetField("_data", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(_ct);
            TestGame.SetField(data, "NextShopReset", DateTime.Now.AddHours(2).Ticks);
            Engine.Wait(1.1f);
            // The countdown counts minutes past 60 instead of rolling into hours. Two hours less a
            // second or two reads 119m : 58s or 59s, and 120m : 00s is also accepted.
            Assert.Matches("^(119m : 5[89]s|120m : 00s)$", Text(Screen + "shopRectTransform/timeLeftText"));
        }

        [Fact]
        public void TheSiegeShopSellsItsItemsForCoinsAndRefreshesForGems()
        {
            var inventory = Singleton<InventoryManager>.Instance;
            _menu.LoadScreenCongThanh();
            Engine.Wait(0.2f);
            TestGame.Find<CTSceneContronler>(Screen.TrimEnd('/')).ShowShop();
            Engine.Wait(1.2f);
            var shop = Screen + "shopRectTransform/";
            var items = _ct.GetCurrentShopItem();
            Assert.Equal(4, items.Count);
            Assert.Equal("3/3", Text(shop + "refreshTimeLeftText"));
            Assert.Matches("^(59m : 5[89]s|00m : 00s)$", Text(shop + "timeLeftText"));
            var slot = TestGame.Find<CTShopItem>(shop + "shopItemContainer/shopItemPrefab");
            // Item names start with GameSettingManager's string for "item" plus the item id.
            Assert.StartsWith(GameSettingManager.GetString("item" + items[0].Item.ItemId), Text(shop + "shopItemContainer/shopItemPrefab/itemNameText"));

            _player.SetResourceValue(PlayerResourceType.CTCoin, 500);
            // With 500 CTCoin, confirming the first item charges its price. The inventory then
            // holds at least the item's amount, since it may already have held some, and the slot
            // shows its sold mark.
            slot.OnItemClick();
            Engine.Frame();
            Assert.True(TestGame.Find(shop + "popupConfirm").activeSelf);
            TestGame.Click(shop + "popupConfirm/btnConfirm");
            Assert.Equal(500 - items[0].Price.Value, _player.GetValue(PlayerResourceType.CTCoin));
            Assert.True(inventory.GetItem(items[0].Item.ItemId).ItemValue >= items[0].Item.ItemValue);
            Assert.True(TestGame.Find(shop + "shopItemContainer/shopItemPrefab/soldMasrk").activeSelf);

            _player.SetResourceValue(PlayerResourceType.Gem, 100);
            // A forced refresh costs 10 Gem (100 to 90), uses one of the three refreshes and
            // clears the sold mark.
            TestGame.Click(shop + "btnForceRefreshShop");
            Engine.Frame();
            Assert.Equal(90, _player.GetValue(PlayerResourceType.Gem));
            Assert.Equal("2/3", Text(shop + "refreshTimeLeftText"));
            Assert.False(TestGame.Find(shop + "shopItemContainer/shopItemPrefab/soldMasrk").activeSelf);
        }

        [Fact]
        public void TowersLevelUpEvolveAndUpgradeTheirSkills()
        {
            _menu.LoadScreenCtTowerUpgrade();
            Engine.Wait(0.2f);
            var panel = TestGame.Find<CTTowerDetailPanel>(Upgrade.TrimEnd('/'));
            Assert.Equal("Stone Tower", Text(Upgrade + "towerNameText"));
            Assert.Equal("40", Text(Upgrade + "atkAttribute/valueText"));
            _player.SetResourceValue(PlayerResourceType.Gold, 10000);
            _player.SetResourceValue(PlayerResourceType.CTCoin, 1000);

            // Stone Tower starts at attack 40. One level-up spends 200 Gold (10000 to 9800) and
            // brings it to level 2 with attack 48.
            panel.OnBtnUpgrade2Clicked();
            Assert.Equal("2", Text(Upgrade + "towerLevelText"));
            Assert.Equal("48", Text(Upgrade + "atkAttribute/valueText"));
            Assert.Equal(9800, _player.GetValue(PlayerResourceType.Gold));

            // The skill detail popup shows only while the button is held: Press opens it and
            // Release closes it.
            TestGame.Find<ETCButton>(Upgrade + "skillUilist0/button").Press();
            Assert.True(TestGame.Find(Upgrade + "skillDetailPopup").activeSelf);
            Assert.Equal("Crush", Text(Upgrade + "skillDetailPopup/nameText"));
            TestGame.Find<ETCButton>(Upgrade + "skillUilist0/button").Release();
            Assert.False(TestGame.Find(Upgrade + "skillDetailPopup").activeSelf);

            panel.ShowPanelUpgradeSkill();
            Engine.Frame();
            var card = Upgrade + "upgradeSkillPanel/skillCards0/";
            // The first skill card shows 0.5s now and 0.8s at the next level. After one upgrade it
            // reads Lv.2 and shows the message "Tank Lv.3 required".
            Assert.Equal("Lv.1", Text(card + "skillLevelText"));
            Assert.Equal("0.5s", Text(card + "currentLevelSkillDes/attributeShowerItems0/valueText"));
            Assert.Equal("0.8s", Text(card + "nextLevelLevelSkillDes/attributeShowerItems0/valueText"));
            TestGame.Click(card + "btnUpgrade");
            Assert.Equal("Lv.2", Text(card + "skillLevelText"));
            Assert.Equal("Tank Lv.3 required", Text(card + "towerLevelRequireMessage"));

            // The capital checks run on the same panel and resources left by the tower steps
            // above.
            MessagesOnCapital(panel);
        }

        /// <summary>
        /// Selects the third tower icon, Stone Capital. Two level-ups bring it to 3, where the
        /// level-up button is disabled and the evolve button appears. Evolving leaves Gem at 50,
        /// sets UpgradeLevel to 1 and shows attack 80.
        /// </summary>
        private void MessagesOnCapital(CTTowerDetailPanel panel)
        {
            TestGame.Find<CTTowerIcon>(Upgrade + "towerIcons2").OnClicked();
            Assert.Equal("Stone Capital", Text(Upgrade + "towerNameText"));
            panel.OnBtnUpgrade2Clicked();
            panel.OnBtnUpgrade2Clicked();
            Assert.Equal("3", Text(Upgrade + "towerLevelText"));
            Assert.False(TestGame.Find<Button>(Upgrade + "btnUpgrade2").interactable);
            Assert.True(TestGame.Find(Upgrade + "btnUpgradeCapital").activeSelf);
            panel.EvolveCapital();
            Assert.Equal(50, _player.GetValue(PlayerResourceType.Gem));
            Assert.Equal(1, _ct.GetFullDataUserTower(TowerId.StoneCapital).UpgradeLevel);
            Assert.Equal("80", Text(Upgrade + "atkAttribute/valueText"));
        }
    }
}
