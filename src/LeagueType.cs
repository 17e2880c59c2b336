/// <summary>
/// Cast from the integer "type" of each league the server sends.
/// </summary>
public enum LeagueType
{
    Normal,
}
