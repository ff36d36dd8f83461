/*
 * Fragment item tied to one hero through a serialized HeroId; the manager uses that link to find a
 * hero's fragment id.
 */
using System;
using Hero.Data;
using UnityEngine;

namespace Inventory.Models
{
	[Serializable]
	public class HeroFragmentItem:BaseItem
	{
		[SerializeField]
		HeroId heroId;

		public HeroFragmentItem()
		{
            Type = ItemType.HeroFragmentItem;
		}

		public HeroId HeroId
		{
			get
			{
				return heroId;
			}

			set
			{
				heroId = value;
			}
		}
	}
}
