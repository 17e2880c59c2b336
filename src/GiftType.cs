/// <summary>
/// Cast from the integer "type" of a gift the server sends, so the order is the protocol's.
/// </summary>
public enum GiftType
{
    Coin,
    Gem,
    Achievement,
    PowerUp,
}
