/*
 * Checks the item catalogue that TestGame.Boot sets up: lookups by id, by star, by fragment and by
 * hero, the sprites it hands out for resources and borders, and the prices it computes. The
 * constructor runs for each test, so Boot comes first and only then is the catalogue taken from
 * the DatabaseManager singleton.
 */
using Common.Utilities;
using Database;
using GameEvent.Events;
using Hero.Data;
using Inventory.LogicManger;
using Xunit;

namespace Game.Tests
{
    public class ItemCatalogueTests
    {
        private readonly ItemDatabaseManager _items;

        public ItemCatalogueTests()
        {
            TestGame.Boot();
            _items = Singleton<DatabaseManager>.Instance.ItemDatabaseManager;
        }

        [Fact]
        public void TheCatalogueIsBuiltFromTheItemVisualsAsset()
        {
            var sword = _items.GetItemById(101);
            // The item's value is changed before NotSame, so the check shows a second lookup gives
            // back a different object from the one just edited.
            sword.ItemValue = 99;

            Assert.Equal("item101", sword.ItemName);
            Assert.NotSame(sword, _items.GetItemById(101));
            Assert.Null(_items.GetItemById(4242));
            Assert.Equal(4, _items.GetStarOfFragment(1105));
            Assert.Equal(6002, _items.GetHeroFragmentId(HeroId.Gyro));
            Assert.Equal("icon_195", _items.GetResourceSpr(PlayerResourceType.Gold).name);
            Assert.Equal("border_star3", _items.GetItemBorder(3).name);
            Assert.Null(_items.GetItemBorder(7));
            Assert.Contains(_items.StarItemList[6], item => item.ItemId == 107);
            Assert.Equal(107, _items.GetItemByStar(6));
        }

        [Fact]
        public void PricesCountStarsBelowThreeAsThree()
        {
            Assert.Equal(3 * 20, _items.GetItemPrice(101));
            Assert.Equal(5 * 400, _items.GetItemPrice(106));
            // An id that is not in the catalogue, 4242, still gets a price of 1000 instead of
            // failing.
            Assert.Equal(1000, _items.GetItemPrice(4242));
        }
    }
}
