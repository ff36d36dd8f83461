using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Utilities;
using Database;
using Managers;
using Managers.Inventory;
using PlayerData;
using UniRx;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCollectionOrderer("Game.Tests.ByName", "Game.Tests")]
[assembly: TestCaseOrderer("Game.Tests.ByName", "Game.Tests")]

namespace Game.Tests
{
    /// <summary>Runs the test classes and their tests in name order, so the shared scene sees the same order each run.</summary>
    public class ByName : ITestCollectionOrderer, ITestCaseOrderer
    {
        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> testCollections)
        {
            return testCollections.OrderBy(c => c.DisplayName, StringComparer.Ordinal);
        }

        public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> testCases) where TTestCase : ITestCase
        {
            return testCases.OrderBy(c => c.TestMethod.TestClass.Class.Name + "." + c.TestMethod.Method.Name, StringComparer.Ordinal);
        }
    }

    /// <summary>
    /// Boots the game once as the player does (a GameManager in the scene, one frame), and gives each test a
    /// fresh save folder: the data managers are created again from it, while the singletons stay live.
    /// </summary>
    public static class TestGame
    {
        private static bool _booted;

        public static string SaveFolder { get; private set; }

        public static void Boot()
        {
            SaveFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", SaveFolder);
            if (!_booted)
            {
                _booted = true;
                UnityEngine.SceneManagement.SceneManager.SceneRoots["Gameplay"] = BattleRoots;
                new GameObject("GameManager").AddComponent<GameManager>();
                Engine.Frame();
                return;
            }
            Reload();
        }

        private static readonly Type[] MenuRoots =
        {
            typeof(ScreenCoverManager), typeof(MainMenu.MainMenuManager), typeof(Common.UI.LoadingScreen),
            typeof(Common.UI.Popup.PopupManager), typeof(QuestSystem.DailyQuestManager)
        };

        /// <summary>The main menu scene as the player starts it, made anew over a fresh save folder.</summary>
        public static MainMenu.MainMenuManager Menu()
        {
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Gameplay")
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene("Main");
            }
            Boot();
            MainMenu.MainMenuManager.currentScreen = ScreenMainMenu.Village;
            foreach (var type in MenuRoots)
            {
                foreach (var old in UnityEngine.Object.FindObjectsOfType(type))
                {
                    UnityEngine.Object.DestroyImmediate(((Component)old).gameObject);
                }
                new GameObject(type.Name).AddComponent(type);
            }
            GameEvent.GameEventSystem.Enable = true;
            Engine.Wait(0.2f);
            return UnityEngine.Object.FindObjectOfType<MainMenu.MainMenuManager>();
        }

        private static readonly Type[] BattleRoots =
        {
            typeof(Gameplay.ColliderDictionary), typeof(Common.Pooling.ObjectPooler), typeof(Gameplay.GameplayEffector),
            typeof(Gameplay.AllyManager), typeof(Gameplay.EnemyManager), typeof(Gameplay.BackgroundController), typeof(Gameplay.GameplayManager)
        };

        /// <summary>The battle scene over a fresh save folder, as the screens that start a fight leave its data: each side's
        /// heroes (stars and level 1, every skill at level 1).</summary>
        public static Gameplay.GameplayManager Battle(Gameplay.GameMode mode, Hero.Data.HeroId[] allies, Hero.Data.HeroId[] enemies,
            Action<Gameplay.GameplayParameters, Gameplay.PartyDataGameplay, Gameplay.PartyDataGameplay> setUp = null)
        {
            Menu();
            var parameters = Resources.Load<Gameplay.GameplayParameters>("Data/Gameplay/Gameplay Parameters");
            parameters.ClearData();
            parameters.GameMode = mode;
            foreach (var (path, heroes) in new[] { ("Data/Gameplay/Ally Party", allies), ("Data/Gameplay/Enemy Party", enemies) })
            {
                var party = Resources.Load<Gameplay.PartyDataGameplay>(path);
                party.ClearData();
                foreach (var hero in heroes)
                {
                    party.AddHeroUnit(new Hero.Data.HeroUnitData { HeroID = hero, Star = 1, Level = 1, SkillLevels = { 1, 1, 1, 1 } });
                }
            }
            setUp?.Invoke(parameters, Resources.Load<Gameplay.PartyDataGameplay>("Data/Gameplay/Ally Party"),
                Resources.Load<Gameplay.PartyDataGameplay>("Data/Gameplay/Enemy Party"));
            CommonComponents.Managers.StackSceneManager.Instance.LoadScene("Gameplay", true);
            for (int i = 0; i < 100 && UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "Gameplay"; i++)
            {
                Engine.Frame();
            }
            Engine.Frame();
            return Gameplay.GameplayManager.Instance;
        }

        /// <summary>An object of the scene by its path from a root.</summary>
        public static GameObject Find(string path)
        {
            var names = path.Split('/');
            var current = Engine.Roots().First(root => root.name == names[0]).transform;
            foreach (var name in names.Skip(1))
            {
                current = Enumerable.Range(0, current.childCount).Select(current.GetChild).First(child => child.name == name);
            }
            return current.gameObject;
        }

        public static T Find<T>(string path)
        {
            return Find(path).GetComponent<T>();
        }

        /// <summary>A click as a touch makes it: only on an active, interactable button while input is on.</summary>
        public static void Click(string path)
        {
            var button = Find<UnityEngine.UI.Button>(path);
            Assert.True(button.gameObject.activeInHierarchy && button.interactable && UnityEngine.EventSystems.EventSystem.AcceptsInput, path + " cannot be clicked: active " + button.gameObject.activeInHierarchy + ", interactable " + button.interactable + ", input " + UnityEngine.EventSystems.EventSystem.AcceptsInput);
            button.onClick.Invoke();
            Engine.Frame();
        }

        /// <summary>Reads the save folder again, as a new start of the game would.</summary>
        public static void Reload()
        {
            Singleton<DatabaseManager>.Instance.SendMessage("Awake");
            Singleton<PlayerManager>.Instance.SendMessage("Awake");
            var inventory = Singleton<InventoryManager>.Instance;
            inventory.SendMessage("OnDisable");
            inventory.SendMessage("Awake");
            inventory.Init();
            Forget(Singleton<Hero.Manager.HeroManager>.Instance, "_data");
            Forget(Singleton<CongThanhChien.TowerSystem.CTManager>.Instance, "_data");
            Forget(Tower.Logic.TowerManager.Instance, "_userData");
        }

        /// <summary>Drops a manager's loaded save, so it reads the save folder again.</summary>
        private static void Forget(object manager, string field)
        {
            SetField(manager, field, null);
        }

        /// <summary>Sets a field of the object's own type, public or not, as the inspector would.</summary>
        public static void SetField(object owner, string name, object value)
        {
            owner.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance)
                .SetValue(owner, value);
        }

        /// <summary>Collects what is published on the message broker while the test runs.</summary>
        public static List<T> Received<T>()
        {
            var list = new List<T>();
            MessageBroker.Default.Receive<T>().Subscribe(list.Add);
            return list;
        }

        /// <summary>Collects what is dispatched on the event dispatcher.</summary>
        public static List<T> Dispatched<T>()
        {
            var list = new List<T>();
            Singleton<GameEvent.EventDispatcher>.Instance.AddListener<T>(list.Add);
            return list;
        }
    }
}
