/*
 * Fragment item pointing at the item it crafts through ItemCraftedId. Its detail text shows
 * CraftValue and the name, and its display name gets a fragment suffix.
 */
using System;
using Inventory.Models;

namespace Models.Inventory
{
	[Serializable]
	public class FragmentItem : BaseItem
	{
		public int ItemCraftedId;

		public int CraftValue;

        public int CraftCost;

		public FragmentItem()
		{
			Type = ItemType.Fragment;
		}

		public override string GetDetailString()
		{
			return string.Format("Need {0} fragment to craft :{1}", CraftValue, ItemName);
		}

		public override string GetDisplayName()
		{
			return base.GetDisplayName() + "(Fragment)";
		}
	}
}
