/// <summary>
/// Look of the notification bar.
/// </summary>
public enum NotifioactionTheme
{
    Default,
    Theme_1,
    Theme_2,
}
