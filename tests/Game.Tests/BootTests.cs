/*
 * Boots the game, then checks that a second GameManager added later is destroyed within a frame
 * while the first remains the instance. The count of InventoryManager and PlayerManager objects
 * stays at 2, and the database, event dispatcher and hero manager each exist once.
 */
using System.Linq;
using Common.Utilities;
using Database;
using Managers;
using Managers.Inventory;
using PlayerData;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BootTests
    {
        [Fact]
        public void GameManagerWarmsTheSingletonsOnceAndASecondOneIsDestroyed()
        {
            TestGame.Boot();
            var first = GameManager.Instance;
            int managers = Object.FindObjectsOfType<InventoryManager>().Length + Object.FindObjectsOfType<PlayerManager>().Length;

            var second = new GameObject("GameManager 2").AddComponent<GameManager>();
            Engine.Frame();

            // Unity's overloaded == makes a destroyed object compare equal to null.
            Assert.True(second == null);
            Assert.Same(first, GameManager.Instance);
            Assert.Equal(2, managers);
            Assert.Equal(2, Object.FindObjectsOfType<InventoryManager>().Length + Object.FindObjectsOfType<PlayerManager>().Length);
            Assert.NotNull(Singleton<DatabaseManager>.Instance.ItemDatabaseManager);
            Assert.Single(Object.FindObjectsOfType<GameEvent.EventDispatcher>());
            Assert.Single(Object.FindObjectsOfType<Hero.Manager.HeroManager>());
        }
    }
}
