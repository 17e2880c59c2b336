/// <summary>
/// What the AI's shot simulation takes into account.
/// </summary>
public enum AiSimType
{
    AirObject,
    Bank,
    DontHitToMount,
    DontHitToMountAndBaloon,
}
