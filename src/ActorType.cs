/// <summary>
/// Who controls an actor.
/// </summary>
public enum ActorType
{
    player,
}
