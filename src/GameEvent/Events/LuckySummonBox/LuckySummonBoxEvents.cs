using System.Collections.Generic;
using LuckySummon;

namespace GameEvent.Events.LuckySummonBox
{
    public class ClosePopupShowRewardEvent
    {
    }

    /// <summary>
    /// A chest has been opened: what it gave.
    /// </summary>
    public class GetSummonListRewardEvent
    {
        public List<LuckySummonItem> ItemList;

        public GetSummonListRewardEvent(List<LuckySummonItem> itemList)
        {
            ItemList = itemList;
        }
    }
}
