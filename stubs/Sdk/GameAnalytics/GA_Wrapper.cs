// Stand-in for GameAnalytics' GameAnalyticsSDK.Wrapper.GA_Wrapper: records each event as a line of text in Events and logs it; nothing is sent.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace GameAnalyticsSDK.Wrapper
{
    public static class GA_Wrapper
    {
        /// <summary>
        /// Every event so far, oldest first, e.g. "design:Login:Success" or "resource:Source:Soft:100:Coin:Win".
        /// </summary>
        public static readonly List<string> Events = new List<string>();

        private static bool initialized;

        public static void Initialize()
        {
            initialized = true;
            Debug.Log("GameAnalytics: initialized (events are kept in memory)");
        }

        public static void AddBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
        {
            Record("business:" + currency + ":" + amount + ":" + itemType + ":" + itemId + ":" + cartType);
        }

        public static void AddResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
        {
            Record("resource:" + flowType + ":" + currency + ":" + amount.ToString(CultureInfo.InvariantCulture) + ":" + itemType + ":" + itemId);
        }

        public static void AddDesignEvent(string eventName, float? eventValue)
        {
            Record("design:" + eventName + (eventValue.HasValue ? "=" + eventValue.Value.ToString(CultureInfo.InvariantCulture) : ""));
        }

        public static void AddProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, IDictionary<string, object> fields)
        {
            Record(ProgressionText(progressionStatus, progression01, progression02, progression03) + FieldsText(fields));
        }

        public static void AddProgressionEventWithScore(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int score, IDictionary<string, object> fields)
        {
            Record(ProgressionText(progressionStatus, progression01, progression02, progression03) + "=" + score + FieldsText(fields));
        }

        private static string ProgressionText(GAProgressionStatus status, string p1, string p2, string p3)
        {
            string text = "progression:" + status + ":" + p1;
            if (p2 != null)
                text += ":" + p2;
            if (p3 != null)
                text += ":" + p3;
            return text;
        }

        private static string FieldsText(IDictionary<string, object> fields)
        {
            if (fields == null || fields.Count == 0)
                return "";
            return " {" + string.Join(", ", fields.Select(f => f.Key + "=" + f.Value)) + "}";
        }

        private static void Record(string text)
        {
            lock (Events)
            {
                Events.Add(text);
            }
            Debug.Log("GameAnalytics: " + text + (initialized ? "" : " (before Initialize)"));
        }
    }
}
