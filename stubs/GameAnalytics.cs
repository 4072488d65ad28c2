// Stand-in for the GameAnalytics SDK (analytics service): design events go to the log.
using UnityEngine;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static void NewDesignEvent(string eventName)
        {
            Debug.Log("Analytics design event: " + eventName);
        }
    }
}
