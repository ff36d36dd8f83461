// Stand-in for Unity Ads (UnityEngine.Advertisements): no ad is ever ready.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool isInitialized => false;

        public static bool IsReady(string placementId) => false;
    }
}
