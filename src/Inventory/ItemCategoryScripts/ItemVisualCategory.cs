/*
 * Holds the item catalogue as an asset: the item lists by kind, the visual lists that pair item
 * ids with icons, and the border sprites. CreateItemVisual sorts the items into three groups and
 * adds an entry to the matching visual list for each item id that list lacks.
 */
using System.Collections.Generic;
using Arena_System.Data;
using GOEEventSystem.Base;
using Inventory.Datafile;
using Inventory.Models;
using Models.Inventory;
using UnityEngine;

namespace Inventory.ItemCategoryScripts
{
    /// <summary>
    /// The item catalogue asset: every item of the game by kind, with the icons and star borders.
    /// </summary>
    [CreateAssetMenu(fileName = "Item Visuals", menuName = "Data/Item Visuals")]
    public class ItemVisualCategory : ScriptableObject
    {
        public Sprite[] ItemBorderSprites;
        public Sprite[] ItemFragmentBorderSprites;
        public Sprite HeroFragmentSprite;
        public List<IconBuffVisual> IconBuffVisuals;
        public List<ItemVisual> ItemVisualList;
        public List<ItemVisual> ExpItemVisualList;
        public List<ItemVisual> HeroFragmentItemVisualList;
        public List<BaseEventItem> EventItems;
        public List<ArenaBuffItem> ArenaBuffItems;
        public List<NormalItem> NormalItemList;
        public List<ExpItem> ExpItemList;
        public List<FragmentItem> FragmentList;
        public List<HeroFragmentItem> HeroFragmentList;

        /// <summary>
        /// Adds a blank visual for each item that has none, so every item can be given its icon.
        /// </summary>
        public void CreateItemVisual()
        {
            // Normal, event and arena buff items share ItemVisualList, so their ids are checked
            // against that one list.
            var items = new List<BaseItem>();
            items.AddRange(NormalItemList);
            items.AddRange(EventItems);
            items.AddRange(ArenaBuffItems);
            AddMissingVisuals(items, ItemVisualList);
            // A copy is made because a List<ExpItem> is not a List<BaseItem>; the copy only feeds
            // the lookup.
            AddMissingVisuals(new List<BaseItem>(ExpItemList), ExpItemVisualList);
            AddMissingVisuals(new List<BaseItem>(HeroFragmentList), HeroFragmentItemVisualList);
        }

        private static void AddMissingVisuals(List<BaseItem> items, List<ItemVisual> visuals)
        {
            foreach (var item in items)
            {
                // Matching is by id only, so a second run adds nothing for items already covered,
                // and two items with the same id get one visual.
                if (!visuals.Exists(visual => visual.ItemId == item.ItemId))
                {
                    // The new icon is an empty Sprite that carries only the item's name.
                    visuals.Add(new ItemVisual { ItemId = item.ItemId, Icon = new Sprite { name = item.ItemName } });
                }
            }
        }
    }
}
