/// <summary>
/// Kind of a pick-up item; no kind is named by the code yet.
/// </summary>
public enum PickupItemType
{
}
