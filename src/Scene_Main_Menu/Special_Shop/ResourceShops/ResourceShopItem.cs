using System;
using Common.Utilities;
using GameEvent.Events;
using PlayerData;
using Scene_Main_Menu.Special_Shop.Data;
using UnityEngine;

public enum PaymentType
{
    Gem,
    Money
}

/// <summary>
/// A pack of one resource in the shop: bought with gems, or with money through the store (its pack key).
/// </summary>
[Serializable]
public class ResourceShopItem : IShopItem
{
    public string PackId;
    public PlayerResourceType Type;
    public int Value;
    public PaymentType PaymentType;
    public int PayValue;
    public Sprite ItemImg;

    public void OnPurchaseCompleted()
    {
        Singleton<PlayerManager>.Instance.ConsumeResourceValue(Type, Value, true);
    }
}
