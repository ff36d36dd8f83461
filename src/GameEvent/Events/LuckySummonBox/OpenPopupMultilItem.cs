/*
 * Event carrying the list of lucky summon items for a multi-item popup.
 */
using System.Collections.Generic;
using LuckySummon;

namespace GameEvent.Events.LuckySummonBox
{
    public class OpenPopupMultilItem
    {
        public List<LuckySummonItem> ItemList;

        public OpenPopupMultilItem(List<LuckySummonItem> itemList)
        {
            ItemList = itemList;
        }
    }
}
