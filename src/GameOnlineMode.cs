/// <summary>
/// How an online match was started: from a league, a challenge, or a match request to a friend.
/// </summary>
public enum GameOnlineMode
{
    League,
    Challenge,
    RequestMatch,
}
