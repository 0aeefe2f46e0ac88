// Stand-in for UnityEngine.Analytics (Unity engine): CustomEvent prints the event and its parameters.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName) => CustomEvent(customEventName, null);
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var args = eventData == null ? "" : " " + string.Join(", ", eventData.Select(kv => kv.Key + "=" + kv.Value));
            Debug.Log($"[Analytics] {customEventName}{args}");
            // Always returns Ok after logging, whereas Unity sends the event to its analytics
            // service.
            return AnalyticsResult.Ok;
        }
    }
}
