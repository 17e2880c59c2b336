/// <summary>
/// State a menu is in; no state is named by the code yet.
/// </summary>
public enum MenuState
{
}
