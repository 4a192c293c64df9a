// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK.GameAnalytics): keeps every design event it is sent.
using System.Collections.Generic;

namespace GameAnalyticsSDK {
    public static class GameAnalytics {
        // Every design event sent, in order: its id and its value (null when sent without one).
        public static readonly List<KeyValuePair<string, float?>> designEvents = new List<KeyValuePair<string, float?>>();

        public static void NewDesignEvent(string eventName) {
            designEvents.Add(new KeyValuePair<string, float?>(eventName, null));
        }

        public static void NewDesignEvent(string eventName, float eventValue) {
            designEvents.Add(new KeyValuePair<string, float?>(eventName, eventValue));
        }
    }
}
