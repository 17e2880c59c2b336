// Stand-in for GameAnalytics' GameAnalyticsSDK.GAResourceFlowType: whether a resource event earns or spends.
namespace GameAnalyticsSDK
{
    public enum GAResourceFlowType
    {
        Undefined = 0,
        Source = 1,
        Sink = 2,
    }
}
