/// <summary>
/// Direction of a menu or message box fade.
/// </summary>
public enum FadeType
{
    FadeIn,
    FadeOut,
}
