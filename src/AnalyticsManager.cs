/*
 * Static helpers that turn game and shop events into console lines, each tagged "Analytics:" plus
 * an event name; nothing is stored or sent, and the calls need no set-up or order.
 */
using UnityEngine;

public enum ButtonName
{
    Arena
}

/// <summary>
/// Analytics: no service is reached; each event is a log line.
/// </summary>
public static class AnalyticsManager
{
    public static void LogEquipItemsEvent(string heroId, int itemId)
    {
        Debug.Log("Analytics: equip_item hero=" + heroId + " item=" + itemId);
    }

    public static void LogBeginCheckOutIAPEvent(string productId, string currency, decimal price)
    {
        // The price is printed before the currency, the reverse of the parameter order.
        Debug.Log("Analytics: begin_checkout " + productId + " " + price + " " + currency);
    }

    public static void LogIAPEvent(string packKey)
    {
        Debug.Log("Analytics: iap " + packKey);
    }

    public static void LogViewTabEvent(string tabName)
    {
        Debug.Log("Analytics: view_tab " + tabName);
    }

    public static void LogViewSpecialIAPPackage(string packName)
    {
        Debug.Log("Analytics: view_special_pack " + packName);
    }

    public static void LogButtonClick(ButtonName buttonName)
    {
        // The enum value prints by its name, so ButtonName.Arena logs "button_click Arena".
        Debug.Log("Analytics: button_click " + buttonName);
    }
}
