/*
 * Checks that inventory, gold, the map stage and the exported item JSON survive TestGame.Reload,
 * which starts the game again from the save folder. Changes go through the managers, and the
 * results are read back from the freshly loaded singletons.
 */
using System.IO;
using Common.Utilities;
using Database;
using GameEvent.Events;
using Hero.Data;
using Managers.Inventory;
using PlayerData;
using Xunit;

namespace Game.Tests
{
    public class PersistenceTests
    {
        public PersistenceTests()
        {
            TestGame.Boot();
        }

        [Fact]
        public void ItemsAndGoldAreStillThereAtTheNextStart()
        {
            Singleton<InventoryManager>.Instance.AddItem(101, 4);
            Singleton<InventoryManager>.Instance.AddItem(6003, 7);
            Singleton<InventoryManager>.Instance.EquipItem(HeroId.Lina, 101);
            Singleton<PlayerManager>.Instance.ConsumeResourceValue(PlayerResourceType.Gold, 123);
            int gold = Singleton<PlayerManager>.Instance.GetValue(PlayerResourceType.Gold);

            // inv.dat must already be in the save folder before the reload.
            Assert.True(File.Exists(Path.Combine(TestGame.SaveFolder, "inv.dat")));
            TestGame.Reload();

            var inventory = Singleton<InventoryManager>.Instance;
            // Four of item 101 were added and one was equipped on Lina, so three remain and Lina's
            // list holds 101.
            Assert.Equal(3, inventory.GetItem(101).ItemValue);
            Assert.Equal(new System.Collections.Generic.List<int> { 101 }, inventory.GetHeroItemIdList(HeroId.Lina));
            // The seven of item 6003 count toward the hero fragment total, while the item itself
            // reads zero.
            Assert.Equal(7, inventory.GetHeroFragementValue());
            Assert.Equal(0, inventory.GetItem(6003).ItemValue);
            Assert.Equal(gold, Singleton<PlayerManager>.Instance.GetValue(PlayerResourceType.Gold));
        }

        [Fact]
        public void AStackAddedToAndTheMapStageAreSavedWhenTheAppPauses()
        {
            Singleton<InventoryManager>.Instance.AddItem(101, 3);
            Singleton<InventoryManager>.Instance.AddItem(101, 4);
            Singleton<DatabaseManager>.Instance.MapDatabaseManager.PlayerData.CurrentMapStage = 2;

            // Sending OnApplicationPause with true must persist the stacked items and the map
            // stage before the reload.
            Managers.GameManager.Instance.SendMessage("OnApplicationPause", true);
            TestGame.Reload();

            Assert.Equal(7, Singleton<InventoryManager>.Instance.GetItem(101).ItemValue);
            // Three and four of item 101 stack to seven, and stage 2 is read back.
            Assert.Equal(2, Singleton<DatabaseManager>.Instance.MapDatabaseManager.GetCurrentStage());
        }

        [Fact]
        public void JsonExportImportsBackAndReInitEmptiesTheInventory()
        {
            var items = Singleton<DatabaseManager>.Instance.ItemDatabaseManager;
            Singleton<InventoryManager>.Instance.AddItem(102, 2);
            items.SaveDataFile();
            // The JSON is taken after SaveDataFile. ReInitData then removes item 102, and setting
            // the JSON back and calling Init restores both pieces, which also last through a
            // reload.
            string json = items.JsonDataFormat;

            items.ReInitData();
            Assert.Null(Singleton<InventoryManager>.Instance.GetItem(102));

            items.JsonDataFormat = json;
            Singleton<InventoryManager>.Instance.Init();
            Assert.Equal(2, Singleton<InventoryManager>.Instance.GetItem(102).ItemValue);
            TestGame.Reload();
            Assert.Equal(2, Singleton<InventoryManager>.Instance.GetItem(102).ItemValue);
        }
    }
}
