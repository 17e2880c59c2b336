/// <summary>
/// A tank's side in a match. Sent to and from the server by name ("Left", "Right").
/// </summary>
public enum SessionPosition
{
    Left,
    Right,
    None,
}
