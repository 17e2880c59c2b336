/// <summary>
/// Changable ammo is picked for the tank gun; a SuperPower is a one-shot power-up.
/// </summary>
public enum AmmoType
{
    Changable,
    SuperPower,
}
