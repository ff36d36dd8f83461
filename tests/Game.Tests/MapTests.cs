/*
 * Exercises the map screen: stage paging, map node display, the boss mode and God Tower unlocks,
 * the prepare panel, and a full battle trip into the Gameplay scene and back. The constructor
 * loads the map and waits 0.6 seconds so that MapSceneUiControler.Instance exists before it is
 * cached. Tests write MapStars directly and then call ResetCurrentStage, NextStage or the unlock
 * check. Many steps wait engine time because stage loads and unlock animations turn
 * GameEventSystem input off until they end.
 */
using BossSystem.Data;
using Common.Utilities;
using CommonComponents.Managers;
using Database;
using GameEvent;
using GameEvent.Events;
using GameEvent.Events.Popup;
using Gameplay;
using Hero.Data;
using Hero.Manager;
using Managers.Inventory;
using MapSystem.LogicManager;
using MapSystem.UI_Controler;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class MapTests
    {
        /// <summary>
        /// Path prefix for objects under the map canvas, joined to child names in every lookup.
        /// </summary>
        private const string Map = "MainMenuManager/mapCanvas/";
        private readonly MapDatabaseManager _maps;
        private readonly MapSceneUiControler _map;

        public MapTests()
        {
            var menu = TestGame.Menu();
            _maps = Singleton<DatabaseManager>.Instance.MapDatabaseManager;
            menu.LoadScreenMap();
            Engine.Wait(0.6f);
            _map = MapSceneUiControler.Instance;
        }

        /// <summary>
        /// Name of the first child of stageContent, which the tests treat as the stage on show.
        /// </summary>
        private static string Stage() => TestGame.Find(Map + "stageContent").transform.GetChild(0).name;

        [Fact]
        public void AMapBattleWonKeepsItsStarsOpensTheNextMapAndMapFiveUnlocksTheTower()
        {
            var inventory = Singleton<InventoryManager>.Instance;
            Singleton<HeroManager>.Instance.AddHero(Singleton<DatabaseManager>.Instance.HeroDatabaseManager.GetHero(HeroId.Jug));
            // A star at index 4 is what lets the map move on to stage 2; the paging test shows
            // NextStage refusing without it.
            _maps.PlayerData.MapStars[4] = 1;
            _map.GotoStage(1);
            Engine.Wait(0.6f);
            TestGame.Click(Map + "stageContent/Stage2/mapItems0/_rectClickable");
            // Adding sixty of item 101 fills the inventory, so play shows the full-inventory popup
            // instead of starting. Taking the sixty away lets the second press go through.
            inventory.AddItem(101, 60, true, false);
            TestGame.Click(Map + "prepareRect/btnPlay");
            Assert.True(TestGame.Find(Map + "prepareRect/popupFullInventory").activeSelf);
            inventory.ChangeItemValue(101, -60);
            TestGame.Click(Map + "prepareRect/btnPlay");
            Engine.Wait(1);
            Assert.Equal("Gameplay", SceneManager.GetActiveScene().name);
            // The enemy party asset used for the battle holds one hero, Lina.
            Assert.Equal(HeroId.Lina, Assert.Single(Resources.Load<PartyDataGameplay>("Data/Gameplay/Enemy Party").listHeroes).HeroID);

            // Damaging the ally nexus by half and the enemy nexus fully ends the battle as a win.
            // After the four-second wait a new menu manager is built, as when the menu comes back.
            AllyManager.Instance.Nexus.GetDamageOnHealthRate(0.5f);
            EnemyManager.Instance.Nexus.GetDamageOnHealthRate(1);
            Engine.Wait(4);
            var menu = new GameObject("MainMenuManager").AddComponent<MainMenu.MainMenuManager>();
            Engine.Wait(0.2f);
            // The win is stored as one star at index 5. The next node then shows its stars, and
            // the boss lock plays Die. The tower lock is gone 3.5 seconds later, after which the
            // tower screen can load.
            Assert.Equal(1, _maps.GetStar(5));
            Assert.True(TestGame.Find(Map + "stageContent/Stage2/mapItems1/_goStarsContainer").activeSelf);
            Assert.Equal("Die", TestGame.Find<SkeletonGraphic>(Map + "lockBossStage").AnimationState.GetCurrent(0).Animation.Name);
            Engine.Wait(3.5f);
            Assert.False(TestGame.Find(Map + "lockDarkTower").activeSelf);
            menu.LoadScreenTower();
            Assert.Equal(ScreenMainMenu.Tower, MainMenu.MainMenuManager.currentScreen);
        }

        [Fact]
        public void StagesMoveForwardOnlyPastAStarredLastMapAndBackThroughTheLoadingScreen()
        {
            Assert.Equal("Stage1", Stage());
            // No star at index 4 yet, so the first stage cannot page forward.
            Assert.False(_map.NextStage());

            _maps.PlayerData.MapStars[4] = 1;
            Assert.True(_map.NextStage());
            // NextStage returns at once with the loading panel up. Stage 2 is shown after 0.1
            // seconds, but input stays off until the 0.4-second wait ends. CurrentMapStage counts
            // from zero, so stage 2 reads 1.
            Assert.True(TestGame.Find("LoadingScreen/loadingPanel").activeSelf);
            Engine.Wait(0.1f);
            Assert.Equal("Stage2", Stage());
            Assert.False(GameEventSystem.Enable);
            Engine.Wait(0.4f);
            Assert.True(GameEventSystem.Enable);
            Assert.Equal(1, _maps.PlayerData.CurrentMapStage);

            // Pushing the scroll past its left edge pages back to stage 1.
            TestGame.Find<ScrollRect>(Map + "_mapScrollHandler/_scrollRect").horizontalNormalizedPosition = -1.2f;
            Engine.Wait(0.5f);
            Assert.Equal("Stage1", Stage());

            _maps.PlayerData.MapStars[9] = 1;
            // The stage 3 dot works once index 9 has a star and sets CurrentMapStage to 2. A star
            // at index 14 still leaves NextStage false from stage 3.
            TestGame.Click(Map + "indicators/indicator2/button");
            Engine.Wait(0.5f);
            Assert.Equal("Stage3", Stage());
            Assert.Equal(2, _maps.PlayerData.CurrentMapStage);
            _maps.PlayerData.MapStars[14] = 1;
            Assert.False(_map.NextStage());

            // ReInitDataEvent returns the map to stage 1 and stage index 0 with no wait.
            Singleton<EventDispatcher>.Instance.Dispatch(new ReInitDataEvent());
            Assert.Equal("Stage1", Stage());
            Assert.Equal(0, _maps.PlayerData.CurrentMapStage);
        }

        [Fact]
        public void AStageDotDoesNothingForAStageThatNextStageWouldNotOpen()
        {
            // Index 4 alone allows only stage 2, so the stage 3 dot is ignored and stage 1 stays.
            _maps.PlayerData.MapStars[4] = 1;
            TestGame.Click(Map + "indicators/indicator2/button");
            Engine.Wait(0.5f);

            Assert.Equal("Stage1", Stage());
        }

        [Fact]
        public void MapNodesShowTheirNameStarsLockAndBossAndOpenThePreparePanel()
        {
            _maps.PlayerData.MapStars[0] = 3;
            _maps.PlayerData.MapStars[1] = 2;
            // ResetCurrentStage redraws the nodes from MapStars, and the wait lets the stage
            // rebuild before the nodes are read.
            _map.ResetCurrentStage();
            Engine.Wait(0.4f);
            string node = Map + "stageContent/Stage1/";

            Assert.Equal("1-2", TestGame.Find<Text>(node + "mapItems1/_textMapId").text);
            // Node 0 with three stars shows the full-star icon instead of its star row. Node 1
            // with two stars has star1 lit and star2 unlit, and nodes 3 and 4 play lock.
            Assert.True(TestGame.Find(node + "mapItems0/goFullStarIcon").activeSelf);
            Assert.False(TestGame.Find(node + "mapItems0/_goStarsContainer").activeSelf);
            Assert.True(TestGame.Find(node + "mapItems1/_goStarsContainer/star1/litStar").activeSelf);
            Assert.False(TestGame.Find(node + "mapItems1/_goStarsContainer/star2/litStar").activeSelf);
            Assert.Equal("lock", TestGame.Find<SkeletonGraphic>(node + "mapItems3/mapItemEffect").AnimationState.GetCurrent(0).Animation.Name);
            Assert.Equal("lock", TestGame.Find<SkeletonGraphic>(node + "mapItems4/mapItemEffect").AnimationState.GetCurrent(0).Animation.Name);

            // A locked node ignores clicks. Node 2, the one after the last starred node, opens the
            // prepare panel titled 1-3.
            TestGame.Click(node + "mapItems3/_rectClickable");
            Assert.False(TestGame.Find(Map + "prepareRect").activeSelf);
            TestGame.Click(node + "mapItems2/_rectClickable");
            Assert.True(TestGame.Find(Map + "prepareRect").activeSelf);
            Assert.Equal("1-3", TestGame.Find<Text>(Map + "prepareRect/textMapName").text);

            // A star on node 3 adds one boss model under node 4 and changes node 4's effect
            // animation.
            _maps.PlayerData.MapStars[3] = 1;
            _map.ResetCurrentStage();
            Engine.Wait(0.4f);
            Assert.Equal(1, TestGame.Find(node + "mapItems4/_goBossVisualContainer").transform.childCount);
            Assert.Equal("cuoimap phat sang", TestGame.Find<SkeletonGraphic>(node + "mapItems4/mapItemEffect").AnimationState.GetCurrent(0).Animation.Name);

            // The prepare panel is hidden first. Re-enabling the map canvas with stored map info
            // then reopens it for map id 1, shown as 1-2, and resets the stored id to -1.
            EventDispatcherPortal.ShowUIWithCoverEvent(TestGame.Find(Map + "prepareRect").transform.rectTransform(), false);
            StackSceneManager.Instance.MapScreenInfo = new MapScreenInfoStruct(0, 1);
            TestGame.Find("MainMenuManager/mapCanvas").SetActive(false);
            TestGame.Find("MainMenuManager/mapCanvas").SetActive(true);
            Engine.Wait(0.1f);
            Assert.Equal("1-2", TestGame.Find<Text>(Map + "prepareRect/textMapName").text);
            Assert.Equal(-1, StackSceneManager.Instance.MapScreenInfo.MapId);
        }

        [Fact]
        public void ABossNodeShowsItsDisplayModelWithoutErrors()
        {
            // The engine's exception count is compared before and after, so any error while
            // building the boss model fails the test.
            int exceptions = Engine.ExceptionCount;
            _maps.PlayerData.MapStars[3] = 1;
            _map.ResetCurrentStage();
            Engine.Wait(0.4f);
            Assert.Equal("hero_model_Axe", TestGame.Find(Map + "stageContent/Stage1/mapItems4/_goBossVisualContainer").transform.GetChild(0).name);
            Assert.Equal(exceptions, Engine.ExceptionCount);
        }

        [Fact]
        public void BossModeOpensAfterMapFiveAndTheLocksFallInTurn()
        {
            string toast() => TestGame.Find<Text>("ScreenCoverManager/toastObject/textMessage").text;
            _map.ShowBossSelectPanel();
            // Until index 5 has a star, the boss panel stays closed and a toast explains why.
            Assert.Equal("Clear map 5 to unlock the God Tower", toast());
            Assert.False(TestGame.Find(Map + "_bossSelectPanel").activeSelf);

            _maps.PlayerData.MapStars[5] = 1;
            // The unlock runs in steps with input off. The boss lock plays Die and is hidden by
            // 1.1 seconds with its toast. About two seconds later the tower lock goes, and input
            // comes back.
            _map.CheckUnlockBossMode();
            Assert.Equal("Die", TestGame.Find<SkeletonGraphic>(Map + "lockBossStage").AnimationState.GetCurrent(0).Animation.Name);
            Assert.False(GameEventSystem.Enable);
            Engine.Wait(1.1f);
            Assert.False(TestGame.Find(Map + "lockBossStage").activeSelf);
            Assert.Equal("The boss mode is open", toast());
            Engine.Wait(2.1f);
            Assert.False(TestGame.Find(Map + "lockDarkTower").activeSelf);
            Assert.Equal("The God Tower is open", toast());
            Assert.True(GameEventSystem.Enable);

            _map.ShowBossSelectPanel();
            Assert.True(TestGame.Find(Map + "_bossSelectPanel").activeSelf);
            // The first opening of the boss panel starts a tutorial.
            Assert.True(GameSingleton.Instance.TutorialManager.IsDoingTutorial());
            _map.CloseBossSelectPanel();
            Engine.Frame();
        }

        [Fact]
        public void OpeningTheMapOnTheUnlockKeepsInputOffUntilTheTowerLockFalls()
        {
            _maps.PlayerData.MapStars[5] = 1;
            // The old menu object is destroyed first so the new manager starts from nothing. While
            // the unlock plays after the map load, both input and back stay off until the tower
            // lock falls.
            Object.DestroyImmediate(TestGame.Find("MainMenuManager"));
            // The menu opens again on the map, as it does after a battle.
            new GameObject("MainMenuManager").AddComponent<MainMenu.MainMenuManager>();
            Engine.Wait(0.6f);
            Assert.False(GameEventSystem.Enable);
            Assert.False(ApplicationHandler.IsAllowBack);
            Engine.Wait(3f);
            Assert.False(TestGame.Find(Map + "lockDarkTower").activeSelf);
            Assert.True(GameEventSystem.Enable);
        }

        [Fact]
        public void LeavingTheMapWhileAStageLoadsLeavesInputAndBackOn()
        {
            var menu = TestGame.Menu();
            menu.LoadScreenMap();
            Engine.Frame();
            // Back is pressed one frame into the map load, before the stage has finished. Back
            // must still be allowed afterwards, and a village button is clicked.
            menu.BackToLastScreen();
            Engine.Wait(0.5f);

            Assert.True(ApplicationHandler.IsAllowBack);
            TestGame.Click("MainMenuManager/canvasUIVillage/btnFlashSale");
        }

        [Fact]
        public void TheBossModeTutorialIsCompletedWhenItsPanelCloses()
        {
            var tutorial = GameSingleton.Instance.TutorialManager;
            _maps.PlayerData.MapStars[5] = 1;
            _map.ShowBossSelectPanel();
            Assert.True(tutorial.IsDoingTutorial());

            _map.CloseBossSelectPanel();
            Engine.Frame();
            Assert.False(tutorial.IsDoingTutorial());
            // Closing the panel and waiting a frame ended the tutorial, and a second opening does
            // not start it again.
            _map.ShowBossSelectPanel();
            Assert.False(tutorial.IsDoingTutorial());
        }

        [Fact]
        public void OpeningTheMapRenewsTheDailyBossesAndAttackChances()
        {
            var bosses = Singleton<DatabaseManager>.Instance.BossDatabaseManager.PlayerData;

            // Opening the map in the constructor has already refreshed the bosses: three daily
            // bosses, the first with 500000 hp, three attack chances, and today's ticks as the
            // reset stamp.
            Assert.Equal(3, bosses.DailyBosses.Count);
            Assert.Equal(500000, bosses.DailyBosses[0].Hp);
            Assert.Equal(3, bosses.WorldBossAttackChance);
            Assert.Equal(System.DateTime.Today.Ticks, bosses.LastDailyBossReset);
        }
    }
}
