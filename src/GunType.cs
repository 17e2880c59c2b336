/// <summary>
/// What an ammo fires: a bullet, the tank gun itself, or a power-up (shield, drone, air force).
/// </summary>
public enum GunType
{
    Bullet,
    TankGun,
    Shield,
    Drone,
    AirForce,
}
