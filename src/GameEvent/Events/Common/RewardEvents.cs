/*
 * Two field-less reward events and an event carrying the special shop tab to open.
 */
using Scene_Main_Menu.Special_Shop;

namespace GameEvent.Events.Common
{
    public class GoNextRewardItem
    {
    }

    public class CloseMultiRewardPanelEvent
    {
    }

    public class OpenHeroShopEvent
    {
        public SpecialShopTab tabIndex;

        public OpenHeroShopEvent(SpecialShopTab tabIndex)
        {
            this.tabIndex = tabIndex;
        }
    }
}
