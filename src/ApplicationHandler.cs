using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The device's back key: each open screen adds what back does while it is shown; the last one added whose
/// owner is still active handles the key.
/// </summary>
public static class ApplicationHandler
{
    private static readonly List<KeyValuePair<Action, GameObject>> BackListeners = new List<KeyValuePair<Action, GameObject>>();

    /// <summary>While false, the back key does nothing (a screen is busy).</summary>
    public static bool IsAllowBack { get; set; } = true;

    public static void AddBackPressListenner(Action action, GameObject owner)
    {
        BackListeners.Add(new KeyValuePair<Action, GameObject>(action, owner));
    }

    public static void ClearStack()
    {
        BackListeners.Clear();
    }

    /// <summary>
    /// The back key: the last listener whose owner is shown handles it.
    /// </summary>
    public static void OnBackPressed()
    {
        if (!IsAllowBack)
        {
            return;
        }
        BackListeners.RemoveAll(listener => listener.Value == null);
        for (int i = BackListeners.Count - 1; i >= 0; i--)
        {
            if (BackListeners[i].Value.activeInHierarchy)
            {
                BackListeners[i].Key();
                return;
            }
        }
    }
}
