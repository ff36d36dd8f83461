using System;
using System.Collections.Generic;
using System.IO;
using Common.Utilities;
using Database;
using Managers;
using Managers.Inventory;
using PlayerData;
using UniRx;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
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
                new GameObject("GameManager").AddComponent<GameManager>();
                Engine.Frame();
                return;
            }
            Reload();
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
