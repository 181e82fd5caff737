// Stand-in for the Unity engine's Analytics (UnityEngine.Analytics): custom events are written to the log instead of being sent.
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine.Analytics {
    public enum AnalyticsResult {
        Ok = 0,
        TooManyItems = 3,
        InvalidData = 6
    }

    public static class Analytics {
        // The engine takes at most 10 parameters an event.
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData) {
            if (string.IsNullOrEmpty(customEventName)) {
                return AnalyticsResult.InvalidData;
            }
            if (eventData != null && eventData.Count > 10) {
                return AnalyticsResult.TooManyItems;
            }
            StringBuilder line = new StringBuilder("Analytics event " + customEventName + ":");
            if (eventData != null) {
                string separator = " ";
                foreach (KeyValuePair<string, object> p in eventData) {
                    line.Append(separator).Append(p.Key).Append('=').Append(System.Convert.ToString(p.Value, CultureInfo.InvariantCulture));
                    separator = ", ";
                }
            }
            Debug.Log(line.ToString());
            return AnalyticsResult.Ok;
        }
    }
}
