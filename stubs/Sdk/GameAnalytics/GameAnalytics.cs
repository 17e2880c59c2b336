// Stand-in for GameAnalytics' GameAnalyticsSDK.GameAnalytics: no analytics service here; each event is recorded in memory (GA_Wrapper.Events) and logged.
namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static void Initialize()
        {
            Wrapper.GA_Wrapper.Initialize();
        }

        public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
        {
            Wrapper.GA_Wrapper.AddBusinessEvent(currency, amount, itemType, itemId, cartType);
        }

        public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
        {
            Wrapper.GA_Wrapper.AddResourceEvent(flowType, currency, amount, itemType, itemId);
        }

        public static void NewDesignEvent(string eventName)
        {
            Wrapper.GA_Wrapper.AddDesignEvent(eventName, null);
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Wrapper.GA_Wrapper.AddDesignEvent(eventName, eventValue);
        }
    }
}
