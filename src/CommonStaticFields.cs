using Common.Utilities;
using GameEvent;
using GameEvent.Events.Popup;
using UnityEngine;

/// <summary>
/// Helpers shared by the screens.
/// </summary>
public static class CommonStaticFields
{
    /// <summary>
    /// A count as shown on an icon: thousands grouped, e.g. 12,500.
    /// </summary>
    public static string NumberToString(int value)
    {
        return value.ToString("N0");
    }

    public static WaitForSeconds WaitForSeconds(float seconds)
    {
        return new WaitForSeconds(seconds);
    }

    public static bool IsInternetConnectionAvailable(bool showMessage)
    {
        bool isAvailable = Application.internetReachability != NetworkReachability.NotReachable;
        if (!isAvailable && showMessage)
        {
            Singleton<EventDispatcher>.Instance.Dispatch(new OpenMessagePopupEvent(GameSettingManager.GetString("NoInternetConnection")));
        }
        return isAvailable;
    }
}
