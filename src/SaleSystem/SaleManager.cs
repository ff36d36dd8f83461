/*
 * Keeps the list of resource sale events on disk and shows their popups. Start loads the saved
 * SaleDataFile, or an empty one, along with the SaleDatabase asset. Notifications add or replace
 * events by id and save at once, and OnDisable saves again. An event counts as running while its
 * end ticks are later than now. GetTotalEvent counts these, and CheckRemainEvent opens a popup for
 * each, reusing one spawned popup per event id.
 */
using System.Collections.Generic;
using Common.Utilities;
using Extensions;
using Gameplay.GoldRush;
using Newtonsoft.Json;
using SaleSystem.Data;
using SaleSystem.Ui;
using Scene_Main_Menu.Special_Shop.Bundle;
using Scene_Main_Menu.Special_Shop.Combo;
using Scene_Main_Menu.Special_Shop.Data;
using Scene_Main_Menu.Special_Shop.Notification;
using UnityEngine;
using GameEvent;
using GameEvent.Events;
using GameEvent.Events.Popup;
using UniRx;
using Object = UnityEngine.Object;

namespace SaleSystem
{
	public class SaleManager : Singleton<SaleManager>
	{
		private SaleDatabase dataBase = null;

		private SaleDataFile dataFile = null;

		private string dataBasePath = "Data/Sale/Sale data";

		private string dataFilePath = "/saleevents.dat";

		[HideInInspector]
		public int OpenCount;

		[HideInInspector] 
		public int SalePopupShowCount;

		[HideInInspector] 
		public int TotalEvent = 0;
		
		/// <summary>
		/// Cache of spawned popups keyed by event id, so reopening an event reuses its instance.
		/// </summary>
		Dictionary<string, RectTransform> popups = new Dictionary<string, RectTransform>();

		public void WarmUp()
		{
		}
		
		private void CreateFakeData()
		{
		}

		public SaleItemVisual GetPackVisual(string packId)
		{
			foreach (var itemVisual in dataBase.PackVisualData)
			{
				if (itemVisual.PackId == packId)
				{
					return itemVisual;
				}
			}

			return null;
		}
		
		/// <summary>
		/// Gold maps to icon index 1 and Gem to index 0; any other type has no icon and returns
		/// null.
		/// </summary>
		public Sprite GetResourceId(PlayerResourceType type)
		{
			switch (type)
			{
				case PlayerResourceType.Gold:
					return dataBase.ResourceIcon[1];
				
				case PlayerResourceType.Gem:
					return dataBase.ResourceIcon[0];
				
				default:
					return null;
			}
		}

		private void Start()
		{
			LoadData();
		}

		void LoadData()
		{
			dataFile = FileHelper.LoadPlayerResourceFromFile<SaleDataFile>(dataFilePath);

			if (dataFile == null)
			{
				dataFile = new SaleDataFile();
			}

			dataBase = Resources.Load<SaleDatabase>(dataBasePath);
			CreateFakeData();
		}

		public void SaveData()
		{
			FileHelper.SaveDataToFile(dataFile, dataFilePath);
		}

		public void CheckRemainEvent()
		{
			List<ResourceSaleEvent> listEvent = dataFile.listEvent;

			long timeNow = System.DateTime.Now.Ticks;
			
			foreach (var saleEvent in listEvent)
			{
				if (timeNow < saleEvent.EventEndDate)
				{
					ShowEventPopup(saleEvent);
					// Counts opened popups, one per running event; ButtonFlashSale only auto-opens
					// while this is still 0.
					OpenCount++;
				}
			}
		}

		public void ShowHeroSalePopup()
		{
			MessageBroker.Default.Publish(new ShowHeroSalePopupEvent(ComboId.Combo1));
			SalePopupShowCount++;
		}
		
		public int GetTotalEvent()
		{
			List<ResourceSaleEvent> listEvent = dataFile.listEvent;

			long timeNow = System.DateTime.Now.Ticks;

			// The field is reset and recounted on every call, so it holds the most recent count.
			TotalEvent = 0;
			
			foreach (var saleEvent in listEvent)
			{
				if (timeNow < saleEvent.EventEndDate)
				{
					TotalEvent++;
				}
			}

			return TotalEvent;
		}

		public void ShowEventPopup(BaseSaleEvent @event)
		{
			if (@event is ResourceSaleEvent)
			{
				RectTransform popupTranform = null;

				if (popups.ContainsKey(@event.EventId))
				{
					popupTranform = popups[@event.EventId];
				}

				// A destroyed cached popup compares equal to null in Unity, so it is spawned again
				// and its dictionary entry is replaced.
				if (popupTranform == null)
				{
					var prefab = dataBase.GetPopupEventPrefab(@event.EventId);

					if (prefab != null)
					{
						popupTranform = TrashMan.spawn(prefab, default(Vector3), default(Quaternion))
							.GetComponent<RectTransform>();

						if (popups.ContainsKey(@event.EventId))
						{
							popups[@event.EventId] = popupTranform;
						}
						else
						{
							popups.Add(@event.EventId, popupTranform);
						}
					}
				}

				// An event without a prefab in the database shows nothing.
				if (popupTranform == null)
				{
					return;
				}
				
				popupTranform.SetParentAndResetTransform(GameMainCanvas.Instance);
				
				var resourceSalePopupUi = popupTranform.GetComponent<ResourceSalePopupUi>();

				popupTranform.gameObject.SetActive(true);
				
				resourceSalePopupUi.eventData = (ResourceSaleEvent) @event;

				// The refresh and the covered show run one frame after the popup is activated and
				// given its data.
				Observable.TimerFrame(1).Subscribe(l =>
				{
					resourceSalePopupUi.RefreshUi();
					
					EventDispatcherPortal.ShowUIWithCoverEvent(popupTranform, true, true, 230f);
				});
			}
		}

		public void OnGetSaleResourceDataFromNotifi(ResourceSaleEvent eventData)
		{
			// A missing file or event list is replaced by a new empty file before merging.
			if(dataFile != null && dataFile.listEvent != null)
			{
			}
			else
			{
				dataFile = new SaleDataFile();
			}

			bool isExistEvent = false;
			Debug.Log("OnGetSaleResourceDataFromNotifi");
			// Upserts by EventId: an existing entry is overwritten in place, otherwise the event
			// is appended. The file is saved either way.
			for (int i = 0; i < dataFile.listEvent.Count; i++)
			{
				if (dataFile.listEvent[i].EventId == eventData.EventId)
				{ 
					isExistEvent = true;
					dataFile.listEvent[i] = eventData;
					break;
				}
			}
			
			if (!isExistEvent)
			{
				dataFile.listEvent.Add(eventData);
			}
			
			SaveData();
		}
		
		private void OnDisable()
		{
			SaveData();
		}
	}
}
