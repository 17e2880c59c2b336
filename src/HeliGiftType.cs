/// <summary>
/// What the helicopter drops when it is hit.
/// </summary>
public enum HeliGiftType
{
    Coin,
    Bullet,
}
