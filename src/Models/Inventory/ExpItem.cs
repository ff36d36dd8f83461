/*
 * Hero experience item whose localized description is formatted with ExpValue as its {0} argument.
 */
using System;
using Inventory.Models;
using UnityEngine;

namespace Models.Inventory
{
	[Serializable]
	public class ExpItem:BaseItem
	{
		public int ExpValue;

        public ExpItem()
        {
            Type = ItemType.HeroExpItem;
        }

        public override string GetDetailString()
		{
			return string.Format(GameSettingManager.GetString(ItemDescription), ExpValue);
		}
	}
}
