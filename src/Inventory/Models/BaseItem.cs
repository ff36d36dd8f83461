/*
 * Base inventory item: it adds name, star, type, price, description and equip fields to
 * SerializableItem's id and count. It also provides copy and text helpers that subclasses
 * override.
 */
using System;
using Models.Inventory;
using UnityEngine;

namespace Inventory.Models
{
	[Serializable]
	public class BaseItem : SerializableItem {
		#region Fields

		[SerializeField] public string ItemName;

		[SerializeField] public bool Equipable;

		[SerializeField] public bool IsEquiped;

		[SerializeField] public int ItemStar;

		[SerializeField] public ItemType Type;

		[SerializeField] public int SellPrice;

		[SerializeField] public string ItemDescription;

		#endregion

		public BaseItem()
		{
			ItemValue = 0;
		}

		public virtual void Init()
		{
			ItemName = string.Empty;
		}

		/// <summary>
		/// Clears the equipped flag and sets the count back to 1.
		/// </summary>
		public void ResetItem()
		{
			IsEquiped = false;
			ItemValue = 1;
		}

        /// <summary>
        /// Shallow copy: value fields are independent, but reference fields are shared with the
        /// source.
        /// </summary>
        public virtual BaseItem GetCopy()
        {
            return MemberwiseClone() as BaseItem;
        }

		public virtual string GetDetailString()
		{
			return string.Format(GameSettingManager.GetString(ItemDescription));
		}

		public virtual string GetShopDetail()
		{
			return string.Empty;
		}

		/// <summary>
		/// Appends "ID: " and the id when test tools are enabled; otherwise the name ends with a
		/// space.
		/// </summary>
		public virtual string GetDisplayName()
		{
			bool isTest = GameSingleton.Instance.EnableTestTools;
			string formatName = string.Format(
				"{0} {1}",
                GameSettingManager.GetString(ItemName),
				isTest ? "ID: " + ItemId : string.Empty);
			return formatName;
		}

       
    }
}
