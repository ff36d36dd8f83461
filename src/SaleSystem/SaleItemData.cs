/*
 * Serializable data for resource sale events. A ResourceSaleItem is one purchasable pack granting
 * value units of a resource type. These items are grouped into a ResourceSaleEvent with an id and
 * an end time. SaleDataFile holds the list of those events that SaleManager saves and reloads.
 * SaleEvent pairs an event id with the popup prefab that SaleDatabase returns for it.
 */
using System.Collections.Generic;
using CreepSystem.Models;
using GameEvent.Events;
using Newtonsoft.Json;
using PlayerData;
using Scene_Main_Menu.Special_Shop;
using Scene_Main_Menu.Special_Shop.Bundle;
using Scene_Main_Menu.Special_Shop.Data;
using Scene_Main_Menu.Special_Shop.Notification;
using UnityEngine;

namespace SaleSystem
{
    [System.Serializable]
    public class ResourceSaleItem: IShopItem
    {
        [SerializeField]
        protected string packId;
        
        [SerializeField]
        protected PlayerResourceType type;

        [SerializeField]
        protected int value;
        
        /// <summary>
        /// Discount in percent. The card shows 40 as "-40%" and derives the pre-sale price from it.
        /// </summary>
        [SerializeField]
	    protected int saleValue;

	    public string PackId
        {
            get => packId;
            set => packId = value;
	    }

        public PlayerResourceType Type
        {
            get => type;
	    	set => type = value;
	    }
	
	    public int Value
        {
            get => value;
            set => this.value = value;
        }

        public int SaleValue
        {
            get => saleValue;
            set => saleValue = value;
        }

        /// <summary>
        /// Runs after the in-app purchase succeeds: logs the pack id, then passes the resource type
        /// and amount to PlayerManager.ConsumeResourceValue.
        /// </summary>
        public void OnPurchaseCompleted()
        {
            Debug.Log("Em vua mua goi " + packId);
            PlayerManager.Instance.ConsumeResourceValue(type, value, true);
        }
    }
    
    [System.Serializable]
    public class SaleEvent
    {
        [SerializeField]
        public string eventId;
        
        [SerializeField]
        public GameObject prefabPopup;
    }
    
    [System.Serializable]
    public class BaseSaleEvent
    {
        [SerializeField]
        private string eventId;
        
        /// <summary>
        /// End time in DateTime ticks. SaleManager and the popup compare it against
        /// DateTime.Now.Ticks, so it is a local-time tick count.
        /// </summary>
        [SerializeField]
        private long eventEndDate;
        
        [SerializeField]
        public string EventId
        {
            get => eventId;
            set => eventId = value;
        }

        public long EventEndDate
        {
            get => eventEndDate;
            set => eventEndDate = value;
        }

    }
    
    [System.Serializable]
    public class ResourceSaleEvent: BaseSaleEvent
    {
        [SerializeField] 
        private List<ResourceSaleItem> listSaleItem;

        public List<ResourceSaleItem> ListSaleItem
        {
            get => listSaleItem;
            set => listSaleItem = value;
        }
    }

    [System.Serializable]
    public class SaleDataFile: SaveableClass
    {
        [SerializeField]
        public List<ResourceSaleEvent> listEvent;

        /// <summary>
        /// Starts with an empty list, so events can be appended without a null check.
        /// </summary>
        public SaleDataFile()
        {
            listEvent = new List<ResourceSaleEvent>();
        }
    }
}
