/*
 * Fills one row of a pack's contents with the item's icon, its already localized name, and its
 * amount as text.
 */
using Inventory.UIControler;
using Scene_Main_Menu.Special_Shop.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Scene_Main_Menu.Special_Shop.Special
{
	public class SpecialPanelItemUiHandler : MonoBehaviour
	{

		[SerializeField] private IconVisualForReward icon;

		[SerializeField] private Text itemName;

		[SerializeField] private Text itemValue;

		public void Refresh(ItemIdWithvalue item, string name)
		{
			icon.ShowIcon(item.ItemId, item.ItemValue);
			itemName.text = name;
			itemValue.text = item.ItemValue + string.Empty;
		}
	}
}
