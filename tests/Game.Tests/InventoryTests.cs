/*
 * Checks InventoryManager on a booted game with 1000 gold. It covers stacking and resource ids,
 * slot limits, equipping onto heroes, selling, and crafting from fragments and from recipes. It
 * also covers storage queries and the purge of event items when the remote event id changes.
 * Counts are read through Count, and gold is checked as 1000 plus or minus the prices traced in
 * each test.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Utilities;
using CraftSystem.Models;
using Database;
using GameEvent.Events;
using GameEvent.Events.Inventory;
using GameEvent.Events.Popup;
using Hero.Data;
using Inventory.Models;
using Managers.Inventory;
using PlayerData;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class InventoryTests
    {
        private readonly InventoryManager _inventory;
        private readonly PlayerManager _player;

        public InventoryTests()
        {
            TestGame.Boot();
            _inventory = Singleton<InventoryManager>.Instance;
            _player = Singleton<PlayerManager>.Instance;
            _player.SetResourceValue(PlayerResourceType.Gold, 1000);
        }

        /// <summary>
        /// A missing stack reads as 0, so a fully spent item can be checked with Count as well as
        /// with GetItem.
        /// </summary>
        private int Count(int itemId) => _inventory.GetItem(itemId)?.ItemValue ?? 0;

        [Fact]
        public void AddedItemsStackAndResourceIdsGoToThePlayer()
        {
            var added = TestGame.Dispatched<ItemAddedEvent>();

            // The two adds of 101 stack into one entry of 5, and only one ItemAddedEvent is
            // expected across the four calls. Item 196 raises gems by 7 to 107 without entering
            // storage, and item 191 leaves arena medals at 0.
            _inventory.AddItem(101, 2);
            _inventory.AddItem(101, 3);
            _inventory.AddItem(196, 7);
            _inventory.AddItem(191, 5);

            Assert.Equal(5, Count(101));
            Assert.Single(added);
            Assert.Equal(107, _player.GetValue(PlayerResourceType.Gem));
            Assert.Null(_inventory.GetItem(196));
            Assert.Equal(0, _player.GetValue(PlayerResourceType.ArenaMedal));
        }

        [Fact]
        public void AFullInventoryAsksToExpandUntilTheMaxThenShowsAMessage()
        {
            var expand = TestGame.Dispatched<OpenPopupExpandSlotEvent>();
            var message = TestGame.Dispatched<OpenMessagePopupEvent>();
            _player.SetResourceValue(PlayerResourceType.InventorySlot, 10);
            _inventory.AddItem(101, 8);
            _inventory.AddItem(6001, 50, true, false);

            // With 10 slots, these adds leave room for 2 more units but not 3, and 30 units of
            // item 6002 still count as fitting.
            Assert.False(_inventory.IsInventoryFull(2));
            Assert.True(_inventory.IsInventoryFull(3));
            Assert.False(_inventory.IsInventoryFull(6002, 30));
            // At 200 slots, 190 more units of 101 give the same result: 3 more will not fit.
            _player.SetResourceValue(PlayerResourceType.InventorySlot, 200);
            _inventory.AddItem(101, 190, true, false);
            Assert.True(_inventory.IsInventoryFull(3));

            // Across these checks, one expand popup is requested and one "The inventory is full"
            // message is sent.
            Assert.Single(expand);
            Assert.Equal("The inventory is full", Assert.Single(message).Message);
        }

        [Fact]
        public void EquippingMovesOneUnitToAFreeHeroSlotAndBack()
        {
            _inventory.AddItem(101, 2);
            _inventory.AddItem(103, 1);

            // Equipping takes one unit from storage. Item 101 drops from 2 to 1, and 103 loses its
            // only unit, so its stack is gone.
            _inventory.EquipItem(HeroId.Jug, 101);
            _inventory.EquipItem(HeroId.Jug, 103);
            Assert.Equal(1, Count(101));
            Assert.Null(_inventory.GetItem(103));
            Assert.Equal(new List<int> { 101, 103 }, _inventory.GetHeroItemIdList(HeroId.Jug));

            // Unequipping returns the unit to storage. RemoveAllHeroItems returns every equipped
            // unit, so 101 is back to 2.
            _inventory.UnequipItem(1, HeroId.Jug, 103);
            Assert.Equal(1, Count(103));
            Assert.Equal(new List<int> { 101 }, _inventory.GetHeroItemIdList(HeroId.Jug));

            _inventory.RemoveAllHeroItems(HeroId.Jug);
            Assert.Equal(2, Count(101));
            Assert.Empty(_inventory.GetHeroItems(HeroId.Jug));

            _inventory.EquipItem(HeroId.Jug, 101);
            // With slots cut to 1, SetItemsForHero is expected to leave the hero's items
            // unchanged.
            _player.SetResourceValue(PlayerResourceType.InventorySlot, 1);
            _inventory.SetItemsForHero(HeroId.Jug, new List<int> { 103 });
            Assert.Equal(new List<int> { 101 }, _inventory.GetHeroItemIdList(HeroId.Jug));
        }

        [Fact]
        public void SellingAddsTheGoldOfEachStackAndEmptiesIt()
        {
            _inventory.AddItem(101, 3);
            _inventory.AddItem(104, 1);
            _inventory.AddItem(500, 2);

            _inventory.SellItems(_inventory.GetListItemByStar(new[] { true, false, false }));
            _inventory.SellItem(new[] { false, false, true }, false);

            // The two sales remove 101 and 104 but keep 500. Gold ends at 1000 + 3 × 20 + 100 =
            // 1160, pricing each unit of 101 at 20.
            Assert.Equal(1000 + 3 * 20 + 100, _player.GetValue(PlayerResourceType.Gold));
            Assert.Null(_inventory.GetItem(101));
            Assert.Null(_inventory.GetItem(104));
            Assert.Equal(2, Count(500));

            _inventory.AddItem(102, 1);
            // DeleteItemFromStorage removes the whole stack.
            _inventory.DeleteItemFromStorage(_inventory.GetItem(102));
            Assert.Null(_inventory.GetItem(102));
        }

        [Fact]
        public void CraftingFromFragmentsSpendsTheGoldAndTheFragments()
        {
            _inventory.AddItem(1101, 25);

            // Crafting 2 from 25 units of 1101 costs 100 gold and 10 units each. That leaves 800
            // gold and 5 units, and makes 2 of item 101.
            _inventory.CraftItem(1101, 2);

            Assert.Equal(800, _player.GetValue(PlayerResourceType.Gold));
            Assert.Equal(5, Count(1101));
            Assert.Equal(2, Count(101));
        }

        [Fact]
        public void CraftingFromARecipeSpendsItsCostAndMaterialsOnlyWhenAllAreThere()
        {
            var recipe = new ItemReceipt
            {
                ItemId = 105,
                CraftCost = 300,
                CraftCostList = new List<PlayerResourceWithValue> { new PlayerResourceWithValue { ResourceType = PlayerResourceType.Gold, Value = 300 } },
                MaterialList = new List<ItemMaterial> { new ItemMaterial { MaterialId = 104, MaterialValue = 2 } }
            };
            var failed = TestGame.Dispatched<OutOfPlayerResourceValueEvent>();
            _inventory.AddItem(104, 1);

            // One unit of 104 is short of the 2 required, so the recipe is invalid and the craft
            // changes nothing.
            Assert.False(_inventory.IsReceiptVail(recipe));
            _inventory.CraftItem(recipe);
            Assert.Equal(1000, _player.GetValue(PlayerResourceType.Gold));

            _inventory.AddItem(104, 1);
            Assert.True(_inventory.IsReceiptVail(recipe));
            // With 2 units the craft spends 300 gold, leaving 700, uses both units and yields one
            // 105.
            _inventory.CraftItem(recipe);
            Assert.Equal(700, _player.GetValue(PlayerResourceType.Gold));
            Assert.Null(_inventory.GetItem(104));
            Assert.Equal(1, Count(105));

            _player.SetResourceValue(PlayerResourceType.Gold, 10);
            // With 10 gold the craft fails and reports the 300 it needed.
            _inventory.CraftItem(recipe);
            Assert.Equal(300, Assert.Single(failed).RequiredValue);

            // Material 192 is taken from the player's CTCoin resource instead of storage, so 8 − 5
            // leaves 3.
            recipe.MaterialList.Add(new ItemMaterial { MaterialId = 192, MaterialValue = 5 });
            _player.SetResourceValue(PlayerResourceType.Gold, 1000);
            _player.SetResourceValue(PlayerResourceType.CTCoin, 8);
            _inventory.AddItem(104, 2);
            Assert.True(_inventory.IsReceiptVail(recipe));
            _inventory.CraftItem(recipe);
            Assert.Equal(3, _player.GetValue(PlayerResourceType.CTCoin));
        }

        [Fact]
        public void QueriesSortAndFilterTheStorage()
        {
            _inventory.AddItem(101, 1);
            _inventory.AddItem(106, 1);
            _inventory.AddItem(500, 1);
            _inventory.AddItem(801, 1);

            var sorted = _inventory.SortItemByStar().Select(i => i.ItemId).ToList();
            var normal = _inventory.GetItemList(ItemType.NormalItem, 5);

            // SortItemByStar orders these four as 500, 106, 101, 801. Only 106 matches the
            // normal-item filter at 5.
            Assert.Equal(new List<int> { 500, 106, 101, 801 }, sorted);
            Assert.Equal(106, Assert.Single(normal).ItemId);
            Assert.True(_inventory.IsExpItem(500));
            Assert.False(_inventory.IsItem(195));
            // GetNoneItemValue still returns a value, 1000, for an id that is not a storage item.
            Assert.Equal(1000, _inventory.GetNoneItemValue(195));
        }

        [Fact]
        public void ANewRemoteEventIdPurgesTheEventItems()
        {
            var items = Singleton<DatabaseManager>.Instance.ItemDatabaseManager;
            items.EventId = "spring";
            _inventory.AddItem(801, 3);
            _inventory.AddItem(101, 1);
            // The remote settings file names a new EVENT_ID. Init reads it, removes item 801,
            // keeps 101 and stores the new id.
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "remote-settings.json"), "{\"EVENT_ID\":\"summer\"}");

            _inventory.Init();

            Assert.Null(_inventory.GetItem(801));
            Assert.Equal(1, Count(101));
            Assert.Equal("summer", items.EventId);
        }
    }
}
