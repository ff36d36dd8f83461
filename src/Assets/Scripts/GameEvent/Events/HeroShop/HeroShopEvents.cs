/*
 * A message event that carries which special shop tab should be opened.
 */
using Scene_Main_Menu.Special_Shop;

namespace Assets.Scripts.GameEvent.Events.HeroShop
{
    public class OpenSpecialShopTabEvent
    {
        public SpecialShopTab Tab;

        public OpenSpecialShopTabEvent(SpecialShopTab tab)
        {
            Tab = tab;
        }
    }
}
