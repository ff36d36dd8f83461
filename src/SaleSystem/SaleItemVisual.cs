/*
 * Pairs a sale pack id with the icon its card displays; SaleManager.GetPackVisual finds an entry
 * by PackId.
 */
using System;
using GameEvent.Events;
using Gameplay.GoldRush;
using Newtonsoft.Json;
using PlayerData;
using Scene_Main_Menu.Special_Shop.Bundle;
using Scene_Main_Menu.Special_Shop.Data;
using Scene_Main_Menu.Special_Shop.Notification;
using UnityEngine;

namespace SaleSystem
{
    [Serializable]
    public class SaleItemVisual
    {
        /// <summary>
        /// Must equal the PackId of the ResourceSaleItem it decorates, or the card lookup will not
        /// find it.
        /// </summary>
        [SerializeField]
        protected String packId;

        [SerializeField]
        protected Sprite packIcon;

        public Sprite PackIcon
        {
            get => packIcon;
            set => packIcon = value;
        }

        public String PackId
        {
            get => packId;
            set => packId = value;
        }
    }
}
