/// <summary>
/// How a bullet flies and hits.
/// </summary>
public enum BulletType
{
    classic,
    Drill,
    airForceBullet,
    gassBullet,
    khoshei,
    sequenceBullet,
    wheelBullet,
}
