using System;
using UnityEngine;

namespace Services
{
    /// <summary>
    /// Rewarded video ads. No ad service is reached: no ad is ever ready, and a request to show one fails.
    /// </summary>
    public class UnityAdsManager : MonoBehaviour
    {
        public static bool IsAvailable(string placement)
        {
            return false;
        }

        public static void ShowUnityAds(string placement, Action onFinish, Action onFailed, Action onSkip)
        {
            Debug.Log("Ads: no ad is ready for " + placement);
            onFailed?.Invoke();
        }
    }
}
