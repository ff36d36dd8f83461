/*
 * Event asking for the reward popup with a list of items and whether the reward is doubled.
 */
using System.Collections.Generic;
using Scene_Main_Menu.Special_Shop.Data;

namespace GameEvent.Events.Common
{
    public class OpenPopupShowRewardV1Event
    {
        public List<ItemIdWithvalue> Items;
        public bool IsDoubleReward;

        public OpenPopupShowRewardV1Event(List<ItemIdWithvalue> items, bool isDoubleReward)
        {
            Items = items;
            IsDoubleReward = isDoubleReward;
        }

        /// <summary>
        /// A single item is wrapped in a new one-item list and is never doubled.
        /// </summary>
        public OpenPopupShowRewardV1Event(ItemIdWithvalue item) : this(new List<ItemIdWithvalue> { item }, false)
        {
        }
    }
}
