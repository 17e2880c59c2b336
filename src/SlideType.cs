/// <summary>
/// Direction a menu or message box slides in.
/// </summary>
public enum SlideType
{
    None,
    ToCenter,
    ToLeft,
    ToRight,
    ToUp,
}
