using Scene_Main_Menu.Special_Shop.Data;

namespace GameEvent.Events.HeroShop
{
    /// <summary>
    /// Asks for a special pack's contents to be shown.
    /// </summary>
    public class ShowPanelDetailItemSpecialEvent
    {
        public SpecialItem Pack;

        public ShowPanelDetailItemSpecialEvent(SpecialItem pack)
        {
            Pack = pack;
        }
    }
}
