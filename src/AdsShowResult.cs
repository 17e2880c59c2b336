/// <summary>
/// Result of a rewarded video, in the order of the ad SDK's ShowResult that AdsManager hands on.
/// </summary>
public enum AdsShowResult
{
    Failed,
    Skipped,
    Finished,
}
