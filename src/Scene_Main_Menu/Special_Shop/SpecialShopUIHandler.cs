/*
 * Derives from PanelUIHandler and overrides its open and instantiate steps with empty bodies.
 */
using MainMenu;

namespace Scene_Main_Menu.Special_Shop
{
	public class SpecialShopUIHandler : PanelUIHandler
	{
		public override void OpenPanel()
		{
		}

		protected override void InstantiatePanelWithPath()
		{
		}
	}
}
