/// <summary>
/// Kind of a challenge cell.
/// </summary>
public enum ChallengeType
{
    Normal,
}
