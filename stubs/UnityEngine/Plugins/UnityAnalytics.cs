// Stand-in for the Unity Analytics SDK (UnityEngine.Analytics.Analytics): keeps every custom event it is sent.
using System.Collections.Generic;

namespace UnityEngine.Analytics {
    public static class Analytics {
        // Every event sent, in order: its name and a copy of its data.
        public static readonly List<KeyValuePair<string, Dictionary<string, object>>> sentEvents =
            new List<KeyValuePair<string, Dictionary<string, object>>>();

        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) {
            var copy = eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData);
            sentEvents.Add(new KeyValuePair<string, Dictionary<string, object>>(customEventName, copy));
        }
    }
}
