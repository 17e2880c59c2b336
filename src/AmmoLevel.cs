/// <summary>
/// Weight class of an ammo; see AmmoManager.BulletNameToAmmoLevel.
/// </summary>
public enum AmmoLevel
{
    Base,
    Light,
    Medium,
    Heavy,
}
