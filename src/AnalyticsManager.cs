using UnityEngine;

/// <summary>
/// Analytics: no service is reached; each event is a log line.
/// </summary>
public static class AnalyticsManager
{
    public static void LogEquipItemsEvent(string heroId, int itemId)
    {
        Debug.Log("Analytics: equip_item hero=" + heroId + " item=" + itemId);
    }
}
