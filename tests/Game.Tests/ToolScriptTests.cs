/*
 * Exercises the developer test and tool components by placing each on a fresh scene object and
 * checking what it changes in game state, UI, save folder or error log. The constructor sets up
 * the menu and points Console.Error at a StringWriter, so log assertions see only that test's
 * output. Objects created through Add, plus any a test registers itself, are destroyed in Dispose.
 * Dispose also restores the console and the server setting, so the next test starts from the same
 * environment.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BossSystem.Data;
using Common.Utilities;
using CommonComponents.Managers;
using Database;
using Gameplay;
using Newtonsoft.Json.Linq;
using Test.Boss;
using TMPro;
using TMPro.Examples;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>The test and tool scripts that a developer drops into a scene.</summary>
    public class ToolScriptTests : IDisposable
    {
        /// <summary>
        /// Read once for the whole class: the address from the environment, or a free loopback
        /// address when none is set. Dispose writes it back, so a test that clears the variable
        /// does not change it for the tests after it.
        /// </summary>
        private static readonly string Server = Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? MenuPartsTests.FreeLoopbackUrl();
        /// <summary>
        /// Dispose destroys every object listed here with DestroyImmediate, so anything a test
        /// spawns must be added to keep the scene empty for the next test.
        /// </summary>
        private readonly List<GameObject> _objects = new List<GameObject>();
        /// <summary>
        /// Captured at field initialisation, before the constructor swaps the stream, so this is
        /// the stream to restore.
        /// </summary>
        private readonly TextWriter _console = Console.Error;
        private readonly StringWriter _log = new StringWriter();

        public ToolScriptTests()
        {
            TestGame.Menu();
            // From here on, Console.Error output goes to _log, which the CSV and server-failure
            // tests search.
            Console.SetError(_log);
        }

        public void Dispose()
        {
            Console.SetError(_console);
            // Undoes both the null set by the failing-server test and the set in the PvP test.
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", Server);
            _objects.ForEach(Object.DestroyImmediate);
        }

        /// <summary>A scene object with the component, its inspector values set before it wakes.</summary>
        private T Add<T>(Action<T> inspector = null) where T : Component
        {
            var go = new GameObject(typeof(T).Name);
            _objects.Add(go);
            // A component added to an inactive GameObject does not run Awake or OnEnable until the
            // object is activated. The inspector callback therefore sets values before the
            // component wakes, as the Benchmark test needs for NumberOfNPC and SpawnType.
            go.SetActive(false);
            var component = go.AddComponent<T>();
            inspector?.Invoke(component);
            go.SetActive(true);
            // One frame lets Start run before the caller inspects the component.
            Engine.Frame();
            return component;
        }

        private static List<BossState> DailyBosses() => Singleton<DatabaseManager>.Instance.BossDatabaseManager.DailyBosses;

        [Fact]
        public void TheBossPanelKillsDamagesAndSwitchesBossesAndItsToggleHidesTheControls()
        {
            // Set before Add so the panel starts on the daily bosses.
            StackSceneManager.Instance.BossTypeSelected = BossType.DailyBoss;
            Add<BossSceneTestScript>();
            TestGame.Click("BossSceneTestScript/btnChangeBoss");
            TestGame.Click("BossSceneTestScript/_btnActive");
            Assert.Equal(0, DailyBosses()[0].Hp);

            TestGame.Find<Dropdown>("BossSceneTestScript/dropdownBossList").value = 1;
            TestGame.Find<Dropdown>("BossSceneTestScript/_dropdownMenuOption").value = 1;
            TestGame.Click("BossSceneTestScript/btnChangeBoss");
            Assert.Equal("FireDrake", TestGame.Find<Text>("BossSceneTestScript/bossSceneManager/bossName").text);
            TestGame.Click("BossSceneTestScript/_btnActive");
            // The damage is read back as the drop from 800000. For example, 25000 damage leaves
            // 775000, and both the list entry and the info panel must then show 775000.
            int damage = 800000 - DailyBosses()[1].Hp;
            Assert.InRange(damage, 10000, 99999);
            TestGame.Click("BossSceneTestScript/btnChangeBoss");
            Assert.Equal("> FireDrake " + (800000 - damage), TestGame.Find<Text>("BossSceneTestScript/_listDailyBossPanel/Boss2").text);
            Assert.Equal("HP " + (800000 - damage), TestGame.Find<Text>("BossSceneTestScript/dailyBossInfoPanel/bossHp").text);

            var toggle = TestGame.Find<Toggle>("BossSceneTestScript/toggleOnOffTest");
            // Off hides the test controls and on shows them again.
            toggle.isOn = false;
            Assert.False(TestGame.Find("BossSceneTestScript/_btnActive").activeSelf);
            toggle.isOn = true;
            Assert.True(TestGame.Find("BossSceneTestScript/dropdownBossList").activeSelf);
        }

        [Fact]
        public void AKilledDailyBossIsSavedAndComesBackAtFullHealthOnANewDay()
        {
            var bosses = Singleton<DatabaseManager>.Instance.BossDatabaseManager;
            // Boss 2 loses 200000 of its 1200000 and boss 0 is killed. After Reload, the values 0
            // and 1000000 show that both changes came back from the save.
            bosses.SetDamageToBoss(BossType.DailyBoss, 2, 200000);
            bosses.KillBoss(BossType.DailyBoss, 0);
            TestGame.Reload();
            // Fetched again after Reload; the reset date below is set on this instance.
            bosses = Singleton<DatabaseManager>.Instance.BossDatabaseManager;
            Assert.Equal(new[] { 0, 800000, 1000000 }, DailyBosses().Select(boss => boss.Hp));

            // A last reset dated yesterday counts as a new day, so all three bosses read back at
            // full HP: 500000, 800000 and 1200000.
            bosses.PlayerData.LastDailyBossReset = DateTime.Today.AddDays(-1).Ticks;
            Assert.Equal(new[] { 500000, 800000, 1200000 }, DailyBosses().Select(boss => boss.Hp));
        }

        [Fact]
        public void TheEffectTestPlaysOneOfTheFirstTwoEffectsAtAPlaceOfTheCharacterEveryTwoSeconds()
        {
            var character = Add<CharacterEffectManager>();
            Add<TestCharacterEffectManager>();
            // The first effect is expected just after two seconds.
            Engine.Wait(2.05f);
            // Each cycle has exactly one effect, named Hit or Slash, under a Head, Body or Feet
            // child. It is gone half a second later, and the next one comes 1.5 seconds after
            // that, so plays land every two seconds.
            for (int play = 0; play < 3; play++)
            {
                var effects = character.GetComponentsInChildren<SkillEffect>();
                Assert.Single(effects);
                Assert.Contains(effects[0].name, new[] { "Hit", "Slash" });
                Assert.Contains(effects[0].transform.parent.name, new[] { "Head", "Body", "Feet" });
                Engine.Wait(0.5f);
                Assert.Empty(character.GetComponentsInChildren<SkillEffect>());
                Engine.Wait(1.5f);
            }
        }

        [Fact]
        public void ThePvpTestWritesTeamsToTheDatabaseAndLoadsTheOpponentThatTheServiceFinds()
        {
            var pvp = Add<TestDataPvP>();
            // Writes the fake opponent and the player's own pvp entry into the local database file
            // read here as JSON.
            pvp.PushFakeTeam();
            var tree = JObject.Parse(File.ReadAllText(Path.Combine(TestGame.SaveFolder, "firebase-database.json")));
            Assert.Equal(2, tree["users"]["opponent-1"]["pvp"]["Heroes"].Count());
            Assert.NotNull(tree["users"][GameSingleton.Instance.AuthenticationManager.FirebaseUserID]["pvp"]);

            Environment.SetEnvironmentVariable("GAME_SERVER_URL", Server);
            Assert.True(GameServerStandIn.GameServer.StartFromSetting());
            string opponent = null;
            pvp.onOpponentDataLoaded = (team, id) => opponent = id;
            Input.Press(KeyCode.F);
            Engine.Wait(0.1f);
            Assert.Equal("opponent-1", opponent);
            // The loaded team must list the same hero ids, in the same order, as the pushed team.
            Assert.Equal(HeroIdOf(pvp.team), HeroIdOf(pvp.teamGot));
        }

        private static string HeroIdOf(TeamPvP team) => string.Join(",", team.Heroes.Select(hero => hero.HeroID));

        [Fact]
        public void FindingAnOpponentWithoutTheServerSettingFailsAndLogs()
        {
            var pvp = Add<TestDataPvP>();
            // With no address the request cannot resolve a host, so the callback must not fire and
            // the error reaches the captured log.
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
            bool loaded = false;
            pvp.onOpponentDataLoaded = (team, id) => loaded = true;
            pvp.FindOpponent();
            Engine.Wait(0.1f);
            Assert.False(loaded);
            Assert.Contains("Cannot resolve destination host", _log.ToString());
        }

        [Fact]
        public void TheCsvTestPrintsTheGridOfItsTextAsset()
        {
            Add<TestReadCSV>();
            // Each cell ends in a bar and each row in a newline, so the asset holds three rows of
            // two cells.
            Assert.Contains("Duration|Cooldown|\n3|12|\n0.1|-0.05|", _log.ToString());
        }

        [Fact]
        public void TheRemoteConfigTestReadsTheAdsSettingAndReadsItAgainWhenTheSettingsUpdate()
        {
            var config = Add<TestRemoteConfig>();
            // The component holds 999 before the test writes any settings. After the file sets
            // showads_endgame to 4, one frame later it holds 4.
            Assert.Equal(999, config.playCount);
            File.WriteAllText(Path.Combine(TestGame.SaveFolder, "remote-settings.json"), "{ \"showads_endgame\": 4 }");
            Engine.Frame();
            Assert.Equal(4, config.playCount);
        }

        [Fact]
        public void TheBenchmarkSpawnsItsLabelsOfTheChosenKindAtTheOrigin()
        {
            // The first object spawns 3 TextMeshPro labels with the default type. The second keeps
            // the default count and, with type 1, spawns 12 TextMesh objects, all at the origin.
            Add<Benchmark03>(benchmark => benchmark.NumberOfNPC = 3);
            Add<Benchmark03>(benchmark => benchmark.SpawnType = 1);
            var labels = Object.FindObjectsOfType<TextMeshPro>().Where(label => label.text == "@").ToList();
            Assert.Equal(3, labels.Count);
            var meshes = Object.FindObjectsOfType<TextMesh>().Where(mesh => mesh.text == "@").ToList();
            Assert.Equal(12, meshes.Count);
            Assert.All(meshes, mesh => Assert.Equal(Vector3.zero, mesh.transform.position));
            // Registered so Dispose destroys the spawned labels along with the benchmarks.
            _objects.AddRange(labels.Select(label => label.gameObject).Concat(meshes.Select(mesh => mesh.gameObject)));
        }
    }
}
