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

    /// <summary>The hero skeleton's animation of a skill: "Skill1" for skill 1.</summary>
    public static string GetSkillAnim(int skillNumber)
    {
        return "Skill" + skillNumber;
    }

    /// <summary>True with the given chance in percent.</summary>
    public static bool IsGetRandomResult(int chance)
    {
        return Random.Range(0, 100) < chance;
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
