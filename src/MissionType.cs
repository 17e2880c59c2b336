/// <summary>
/// Tutorial step actions that a tutorial item waits for.
/// </summary>
public enum MissionType
{
    None,
    LoadLevel,
}
