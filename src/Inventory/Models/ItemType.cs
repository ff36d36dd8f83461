/*
 * The kinds of item, with None first as the default value of a field of this type.
 */
namespace Inventory.Models
{
    public enum ItemType
    {
        None,
        NormalItem,
        HeroExpItem,
        Fragment,
        HeroFragmentItem,
        HeroStone,
        ChestItem,
        ResourceItem,
        Consumable,
        EventItem,
        EventProps,
        ClearFloorTower
    }
}
