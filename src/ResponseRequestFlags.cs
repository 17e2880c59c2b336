/// <summary>
/// State of a request waiting for its answer.
/// </summary>
public enum ResponseRequestFlags
{
    Down,
    Wait,
}
