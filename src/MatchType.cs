/// <summary>
/// The kind of match being played; it decides rewards, timers and what is sent to the server.
/// </summary>
public enum MatchType
{
    None,
    EditorTest,
    Offline,
    Training,
    NormalOnline,
    Leauge,
    Challange,
    Clan,
    RequestMatch,
}
