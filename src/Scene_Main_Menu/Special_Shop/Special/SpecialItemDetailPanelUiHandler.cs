/*
 * Shows the contents and localized price of one special pack and starts its purchase. Refresh
 * fills a reusable list of row views, growing it as needed. BuyItem checks inventory space and
 * passes the pack to the purchase manager with this object as the result receiver. On success
 * ReceiveResult records the purchase, closes the popup and asks the shop list, if one is present,
 * to redraw its purchase counts.
 */
using System.Collections.Generic;
using Scene_Main_Menu.Special_Shop.Data;
using UIControlder;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using Common.Utilities;
using GameEvent;
using GameEvent.Events;
using GameEvent.Events.HeroShop;
using GameEvent.Events.Popup;
using Managers.Inventory;

namespace Scene_Main_Menu.Special_Shop.Special
{
	public class SpecialItemDetailPanelUiHandler : MonoBehaviour, IAPOrder
	{
		[SerializeField] private Text packName;

		[SerializeField] private Text priceText;

		[SerializeField] private RectTransform container;

		[SerializeField] private Button closeButton;

		[SerializeField] private Button buyButton;

		[SerializeField] private GameObject linePrefab;

		[SerializeField] private UpdateScrollSize updateScrollSize;

		[SerializeField] private SpecialItem pack;

		/// <summary>
		/// Rows are reused across packs: rows from an earlier pack are kept and hidden, not
		/// destroyed.
		/// </summary>
		[SerializeField] private List<SpecialPanelItemUiHandler> listItem = new List<SpecialPanelItemUiHandler>();

		private void Awake()
		{
			buyButton.onClick.AddListener(BuyItem);
			closeButton.onClick.AddListener(() => { ClosePopup(); });
		}

		public void Refresh(SpecialItem pack)
		{
			this.pack = pack;
			packName.text = GameSettingManager.GetString(pack.packname);
			var itemDatabaseManager = Singleton<Database.DatabaseManager>.Instance.ItemDatabaseManager;
			List<SpecialPanelItemUiHandler> newList;

			// Called with the current row count and the pack's item count. Any rows it creates
			// come back in newList and are appended, and the loop below needs listItem to hold at
			// least itemList.Count rows.
			TrashMan.AddMissingItemToList(listItem.Count, pack.itemList.Count, linePrefab, container, out newList, Vector3.one);
			listItem.AddRange(newList);
			// Every row is hidden first, so rows left over from a larger pack stay hidden. The
			// loop then shows only the first itemList.Count rows.
			Clear();
			for (var i = 0; i < pack.itemList.Count; i++)
			{
				var item = pack.itemList[i];
				listItem[i].gameObject.SetActive(true);
				listItem[i].Refresh(item, GameSettingManager.GetString(itemDatabaseManager.GetItemById(item.ItemId).ItemName));
			}

			priceText.text = GameSingleton.Instance.InappPurchaseManager.GetLocalizePriceString(pack.packId);
			updateScrollSize.UpdateSizeVerticalLayout();
		}

		private void Clear()
		{
			foreach (var item in listItem)
			{
				item.gameObject.SetActive(false);
			}
		}

		void BuyItem()
		{
			if (!InventoryManager.Instance.IsInventoryFull(pack.SpaceInInventory(), true))
			{
				GameSingleton.Instance.InappPurchaseManager.BuyConsumable(pack.packId, this, pack);
			}
			else
			{
				// Nothing is bought when the inventory lacks room for the pack's contents. Only
				// the alert message is published.
				MessageBroker.Default.Publish(new OpenMessagePopupEvent(GameSettingManager.GetString("Inventory Full Alert")));
			}


		}



		void ClosePopup()
		{
			EventDispatcherPortal.ShowUIWithCoverEvent(transform.rectTransform(), false);
		}


		#region Implementation of IAPOrder
		public void ReceiveResult(int resultCode)
		{
			// Only code 0 counts as success. Any other code records nothing and leaves the popup
			// open.
			if (resultCode == 0)
			{
				Singleton<Database.DatabaseManager>.Instance.PlayerDatabaseManager.PlayerResources.BuyOneMoreSpecialPack(pack.packId);

				ClosePopup();

				var specialShop = FindObjectOfType<SpecialPanelUiHandler>();
				if (specialShop != null)
				{
					specialShop.RefreshBuyCount();
				}
			}
		}
		#endregion



	}
}
