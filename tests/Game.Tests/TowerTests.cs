/*
 * Drives the main menu's tower screen through its UI paths and components, and checks the team,
 * power, items, attack chances and hero exp it changes. Each test starts from the menu with the
 * tower canvas shown. Player, inventory and hero database singletons are fetched once in the
 * constructor. Floors are chosen through the screen's controller, and play, sweep and the
 * clear-result panel are driven by clicks or direct calls. Engine.Wait gives timed UI steps and
 * scene loads time to happen. Popup and event lists come from TestGame.Received before the action
 * that raises them.
 */
using System.Collections.Generic;
using Assets.Scripts.Tower.UiControlder.ClearFloorUi;
using Common.Utilities;
using Database;
using GameEvent.Events;
using GameEvent.Events.Popup;
using Gameplay;
using Hero.Data;
using Hero.Manager;
using Managers.Inventory;
using PlayerData;
using Tower.Logic;
using Tower.UiControlder;
using Tower.UiControlder.ClearFloorUi;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class TowerTests
    {
        /// <summary>
        /// Child paths are built from these prefixes; the trailing slash is trimmed where a path
        /// names the object itself.
        /// </summary>
        private const string Screen = "MainMenuManager/canvasTower/";
        private const string Main = Screen + "btnMain/";
        private const string Result = Screen + "clearFloorUi/";
        private readonly PlayerManager _player;
        private readonly InventoryManager _inventory;
        private readonly HeroDatabaseManager _heroes;

        public TowerTests()
        {
            TestGame.Menu();
            _player = Singleton<PlayerManager>.Instance;
            _inventory = Singleton<InventoryManager>.Instance;
            _heroes = Singleton<DatabaseManager>.Instance.HeroDatabaseManager;
            // The canvas is turned on and given a frame, so each test starts with the screen's
            // enable-time set-up done.
            TestGame.Find("MainMenuManager/canvasTower").SetActive(true);
            Engine.Frame();
        }

        private static string Text(string path) => TestGame.Find<Text>(path).text;

        private static void ChooseFloor(int floor)
        {
            // Calls the controller's floor handler instead of clicking a floor; the short wait
            // lets the panel update.
            TestGame.Find<TowerSceneControler>(Screen.TrimEnd('/')).OnFloorClicked(floor);
            Engine.Wait(0.1f);
        }

        [Fact]
        public void OpeningTheScreenWithAnEmptyTeamPutsTheOwnedHeroesInIt()
        {
            var screen = TestGame.Find("MainMenuManager/canvasTower");
            // Heroes are added while the screen is off, so the team fill happens when it is turned
            // back on.
            screen.SetActive(false);
            Singleton<HeroManager>.Instance.AddHero(_heroes.GetHero(HeroId.Jug));
            Singleton<HeroManager>.Instance.AddHero(_heroes.GetHero(HeroId.Lina));
            screen.SetActive(true);
            Assert.Equal(new[] { HeroId.Jug, HeroId.Lina }, _heroes.GetTeam(TeamId.Tower).FindAll(id => id != HeroId.None));

            // After removing Lina and reopening, only Jug is in the team: the fill does not run
            // again for a team that already holds a hero.
            _heroes.RemoveHeroFromBossTeam(TeamId.Tower, HeroId.Lina, true, true);
            screen.SetActive(false);
            screen.SetActive(true);
            Assert.Equal(new[] { HeroId.Jug }, _heroes.GetTeam(TeamId.Tower).FindAll(id => id != HeroId.None));
        }

        [Fact]
        public void PlayingAFloorChecksChancesPowerAndTeamThenLoadsTheBattle()
        {
            // Lists taken here collect every popup and out-of-resource event raised later in the
            // test.
            var popups = TestGame.Received<OpenMessagePopupEvent>();
            var shortages = TestGame.Received<OpenPopupOutOfResource>();
            TestGame.Click(Screen + "floors/floor1");
            Assert.True(TestGame.Find(Main.TrimEnd('/')).activeSelf);
            Assert.Equal("5", Text(Main + "chanceText"));
            Assert.Equal("6", Text(Screen + "powerValueToPlay"));
            var play = TestGame.Find<ButtonClearUiManager>(Screen.TrimEnd('/'));

            // With an empty team, play is refused with a popup. With 3 power, under the 6 shown,
            // play raises an out-of-resource event for power.
            TestGame.Click(Screen + "btnPlay");
            Assert.Equal("Your team is empty, setup your team before enter tower!", Assert.Single(popups).Message);
            _player.SetResourceValue(PlayerResourceType.Power, 3);
            play.OnButtonPlayClicked();
            Assert.Equal(PlayerResourceType.Power, Assert.Single(shortages).ResourceType);

            Singleton<HeroManager>.Instance.AddHero(_heroes.GetHero(HeroId.Axe, 2, 5));
            _heroes.SetHeroToBossTeam(TeamId.Tower, HeroId.Axe);
            _player.SetResourceValue(PlayerResourceType.Power, 60);
            // With Axe in the team and 60 power, play spends 6 (60 to 54) and uses one chance (5
            // to 4). It records floor 1 as entered and fills the gameplay assets before the battle
            // scene loads.
            play.OnButtonPlayClicked();
            Assert.Equal(54, _player.GetValue(PlayerResourceType.Power));
            Assert.Equal(4, TowerManager.Instance.GetAtkChance(1));
            Assert.Equal(1, TowerManager.Instance.currentFloorEnter);
            var parameters = Resources.Load<GameplayParameters>("Data/Gameplay/Gameplay Parameters");
            var enemy = Resources.Load<PartyDataGameplay>("Data/Gameplay/Enemy Party");
            Assert.Equal(GameMode.DarkTower, parameters.GameMode);
            Assert.Equal(150, parameters.ExpCampainBonus);
            Assert.Single(parameters.ListWinReward);
            Assert.Equal(HeroId.Axe, Assert.Single(Resources.Load<PartyDataGameplay>("Data/Gameplay/Ally Party").listHeroes).HeroID);
            Assert.Equal(3, enemy.listHeroes.Count);
            Assert.Equal(1.3f, enemy.listHeroes[0].Factor);
            // The scene load must complete within this second.
            Engine.Wait(1f);
            Assert.Equal("Gameplay", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void PlayingAFloorWithNoChanceLeftIsRefused()
        {
            var popups = TestGame.Received<OpenMessagePopupEvent>();
            ChooseFloor(0);
            // Five decreases use up floor 0's five chances.
            for (int i = 0; i < 5; i++)
            {
                TowerManager.Instance.DecreaseAttackChance(0);
            }
            TestGame.Find<ButtonClearUiManager>(Screen.TrimEnd('/')).OnButtonPlayClicked();
            Assert.Equal("Out of chance", Assert.Single(popups).Message);
            // The refused play spends nothing, so power stays at its starting 60.
            Assert.Equal(60, _player.GetValue(PlayerResourceType.Power));
        }

        [Fact]
        public void SweepingAFloorSpendsPowerScrollsAndChancesThenShowsTheResult()
        {
            var popups = TestGame.Received<OpenMessagePopupEvent>();
            var cleared = TestGame.Received<CleardFloorEvent>();
            // The sweep tests set the cleared floor to the floor they then choose.
            TowerManager.Instance.UserData.CurrentFloorCleared = 0;
            ChooseFloor(0);
            TestGame.Click(Main.TrimEnd('/'));
            var sweep = TestGame.Find<ClearFloorButtonUiHanlder>(Main + "clearButtons1");
            // Three clears at 6 power and 1 scroll each give 18 power and 3 scrolls. With no
            // scrolls the click rect is not interactable, and a direct call raises the scroll
            // popup.
            Assert.Equal("X3", Text(Main + "clearButtons1/clearValue"));
            Assert.Equal("18", Text(Main + "clearButtons1/powerValueNeeded"));
            Assert.Equal("3", Text(Main + "clearButtons1/scrollValueNeeded"));
            Assert.False(TestGame.Find<Button>(Main + "clearButtons1/clickRect").interactable);
            sweep.OnButtonClicked();
            Assert.Equal("You need more Clear Scroll!", Assert.Single(popups).Message);

            // Item 803 is what the sweep spends: 5 added, 3 used, 2 left. Refresh makes the button
            // pick up the new count.
            _inventory.AddItem(803, 5);
            sweep.Refresh();
            TestGame.Click(Main + "clearButtons1/clickRect");
            Assert.Equal(3, Assert.Single(cleared).ClearCount);
            // Power 60 - 18 = 42 and chances 5 - 3 = 2. The button then offers X2, matching the
            // two chances left.
            Assert.Equal(42, _player.GetValue(PlayerResourceType.Power));
            Assert.Equal(2, _inventory.GetItem(803).ItemValue);
            Assert.Equal(2, TowerManager.Instance.GetAtkChance(0));
            Assert.Equal("X2", Text(Main + "clearButtons1/clearValue"));
            Assert.Equal("2", Text(Main + "chanceText"));
            Assert.True(TestGame.Find(Result.TrimEnd('/')).activeSelf);
            // The panel names floors one above their index, so floor 0 is shown as 1F.
            Assert.Equal("God Tower 1F", Text(Result + "textDetail"));
        }

        [Fact]
        public void ASweepGivesTheTeamItsExpAndEachLevelReachedUpToTheMax()
        {
            var heroes = Singleton<HeroManager>.Instance;
            heroes.AddHero(_heroes.GetHero(HeroId.Jug));
            // Lina starts at level 29 with 1500 exp, so the sweep takes her to the top level.
            var lina = _heroes.GetHero(HeroId.Lina, 1, 29);
            lina.HeroExp = 1500;
            heroes.AddHero(lina);
            _heroes.SetHeroToBossTeam(TeamId.Tower, HeroId.Jug);
            _heroes.SetHeroToBossTeam(TeamId.Tower, HeroId.Lina);
            // Floor 2 is swept with exactly the 3 scrolls an X3 clear needs.
            TowerManager.Instance.UserData.CurrentFloorCleared = 2;
            _inventory.AddItem(803, 3);
            ChooseFloor(2);
            TestGame.Click(Main.TrimEnd('/'));
            TestGame.Click(Main + "clearButtons1/clickRect");

            // 3 x 220 exp: 150, 200 and 250 take Jug to level 4; Lina reaches the max level 30 and keeps the rest.
            Assert.Equal((4, 60), (heroes.GetHero(HeroId.Jug).HeroLevel, heroes.GetHero(HeroId.Jug).HeroExp));
            Assert.Equal((30, 610), (heroes.GetHero(HeroId.Lina).HeroLevel, heroes.GetHero(HeroId.Lina).HeroExp));
        }

        [Fact]
        public void TheClearResultShowsTheExpThenPicksARewardAndSellsTheRest()
        {
            Singleton<HeroManager>.Instance.AddHero(_heroes.GetHero(HeroId.Lina, 1, 1));
            _heroes.SetHeroToBossTeam(TeamId.Tower, HeroId.Lina);
            var result = TestGame.Find<ClearFloorUiHandler>(Result.TrimEnd('/'));
            // FlId 2 is shown as 3F. One clear gives one reward bar, so the second bar stays
            // hidden.
            result.FlId = 2;
            result.ClearCount = 1;
            result.gameObject.SetActive(true);
            result.Refresh();
            Assert.Equal("God Tower 3F", Text(Result + "textDetail"));
            // After 1.1 s the cleared text is gone and exp is shown. With one hero in the team,
            // only slot 0 fills, at 220 exp per clear.
            Engine.Wait(1.1f);
            Assert.False(TestGame.Find(Result + "TextClearedObj").activeSelf);
            Assert.Equal("+220 EXP", Text(Result + "gainExpForHeroPanel/heroSlots0/expText"));
            Assert.False(TestGame.Find(Result + "gainExpForHeroPanel/heroSlots1").activeSelf);
            Engine.Wait(3.5f);
            var bar = Result + "rewardBarsControler/rewardBars0/";
            Assert.True(TestGame.Find(bar.TrimEnd('/')).activeSelf);
            Assert.False(TestGame.Find(Result + "rewardBarsControler/rewardBars1").activeSelf);
            // Gold is read before the rewards resolve; the last check requires that it has not
            // fallen.
            int gold = _player.GetValue(PlayerResourceType.Gold);
            // After 8 more seconds the bottom panel shows and one reward in the bar is claimed. A
            // reroll costs 50 gems and claiming all the rest costs 140.
            Engine.Wait(8f);
            Assert.True(TestGame.Find(Result + "bottomPanel").activeSelf);
            var slots = TestGame.Find(bar + "rewardContainer").GetComponentsInChildren<TowerRewardUiHandler>();
            Assert.Single(System.Array.FindAll(slots, slot => slot.IsClaim));
            Assert.Equal("50", Text(bar + "rerollDiamonValue"));
            Assert.Equal("140", Text(bar + "getAllDiamonValue"));

            _player.SetResourceValue(PlayerResourceType.Gem, 100);
            // With 100 gems, under the 140 needed, claiming all leaves gems unchanged.
            TestGame.Find<ClearFloorRewardBarUiHandler>(bar.TrimEnd('/')).ClaimAll();
            Assert.Equal(100, _player.GetValue(PlayerResourceType.Gem));
            _player.SetResourceValue(PlayerResourceType.Gem, 200);
            TestGame.Find<ClearFloorRewardBarUiHandler>(bar.TrimEnd('/')).ClaimAll();
            // 140 gems for the four left; one of them may be the floor's 12 gems.
            Assert.InRange(_player.GetValue(PlayerResourceType.Gem), 60, 72);
            Assert.All(slots, slot => Assert.True(slot.IsClaim));
            Assert.True(_player.GetValue(PlayerResourceType.Gold) >= gold);
        }

        [Fact]
        public void TheClearResultsButtonsPickOneMoreClaimTheRestAndClose()
        {
            // The picks are random: a seed of its own keeps them the same whatever ran before.
            UnityEngine.Random.InitState(1);
            _player.SetResourceValue(PlayerResourceType.Gem, 1000);
            var result = TestGame.Find<ClearFloorUiHandler>(Result.TrimEnd('/'));
            result.ClearCount = 1;
            result.gameObject.SetActive(true);
            result.Refresh();
            // 12.6 s is the 1.1, 3.5 and 8 seconds the previous test waits before the bar's
            // buttons are in use.
            Engine.Wait(12.6f);
            var bar = Result + "rewardBarsControler/rewardBars0/";
            var slots = TestGame.Find(bar + "rewardContainer").GetComponentsInChildren<TowerRewardUiHandler>();

            TestGame.Click(bar + "rerollBtn");
            // The reroll costs 50 gems (1000 to 950), and 8 seconds later two slots are claimed.
            Assert.Equal(950, _player.GetValue(PlayerResourceType.Gem));
            Engine.Wait(8f);
            Assert.Equal(2, System.Array.FindAll(slots, slot => slot.IsClaim).Length);
            int gems = _player.GetValue(PlayerResourceType.Gem);
            TestGame.Click(bar + "getAllBtn");
            // 90 gems for the three left; one of them may be the floor's gems.
            Assert.InRange(_player.GetValue(PlayerResourceType.Gem), gems - 90, gems - 78);
            Assert.All(slots, slot => Assert.True(slot.IsClaim));

            TestGame.Click(Result + "bottomPanel/btnClose");
            Engine.Wait(1f);
            // Close hides the panel within a second.
            Assert.False(result.gameObject.activeSelf);
        }
    }
}
