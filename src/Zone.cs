/// <summary>
/// A place in the game that shows rewarded ads; its name is part of the ad pref and timer keys.
/// </summary>
public enum Zone
{
    Spin,
    Upgrade,
}
