/*
 * Static ammo loadout: five fixed special slots and three selectable light, medium and heavy
 * slots. The Set*Projectile methods write a slot and the matching field of lastProjectilePack.
 * That lets SetOnlineDefault clear the slots while RestoreLastProjectile refills empty ones. The
 * three Set*Default methods fill the special slots from AmmoManager by name and differ only in how
 * the light, medium and heavy slots are set.
 */
using UnityEngine;
[CreateAssetMenu]
public class Inventory : SingletonScriptableObject<Inventory>
{
    public static Ammo freeProjectile;

    public static Ammo drillProjectile;

    public static Ammo shiled;

    public static Ammo drone;

    public static Ammo airForce;

    public static Ammo lightProjectile;
    public static Ammo mediumProjectile;
    public static Ammo heavyProjectile;

    /// <summary>
    /// Remembers the last ammo set for each slot. Direct assignment to the slot fields does not
    /// update it.
    /// </summary>
    public static ProjectilePack lastProjectilePack;
    private static ProjectilePack defaultProjectilePack;


    public static void SetLightProjectile(Ammo ammo)
    {
        lightProjectile = ammo;
        // lastProjectilePack is a static struct field, so assigning its member changes the stored
        // pack itself.
        lastProjectilePack.light = ammo;
    }
    public static void SetMediumProjectile(Ammo ammo)
    {
        mediumProjectile = ammo;
        lastProjectilePack.medium = ammo;
    }
    public static void SetHeavyProjectile(Ammo ammo)
    {
        heavyProjectile = ammo;
        lastProjectilePack.heavy = ammo;
    }

    /// <summary>
    /// Only null slots are refilled, so a slot that already holds ammo keeps it.
    /// </summary>
    public static void RestoreLastProjectile()
    {
        if (lightProjectile == null)
            lightProjectile = lastProjectilePack.light;
        if (mediumProjectile == null)
            mediumProjectile = lastProjectilePack.medium;
        if (heavyProjectile == null)
            heavyProjectile = lastProjectilePack.heavy;
    }

    public static void SetDefaultProjectiles()
    {
        // Each slot is set only if empty, and it goes through the setter, so lastProjectilePack
        // also picks up the default.
        if (lightProjectile == null)
            SetLightProjectile(AmmoManager.GetAmmo("BEP"));
        if (mediumProjectile == null)
            SetMediumProjectile(AmmoManager.GetAmmo("Syring"));
        if (heavyProjectile == null)
            SetHeavyProjectile(AmmoManager.GetAmmo("Watermelon"));
    }
    /// <summary>
    /// Built lazily; if any name lookup returns null, IsReady stays false and all three lookups run
    /// again on the next call.
    /// </summary>
    public static ProjectilePack GetDefaultProjectilePack()
    {
        if (!defaultProjectilePack.IsReady())
        {
            defaultProjectilePack.light = AmmoManager.GetAmmo("BEP");
            defaultProjectilePack.medium = AmmoManager.GetAmmo("Syring");
            defaultProjectilePack.heavy = AmmoManager.GetAmmo("Watermelon");
        }
        return defaultProjectilePack;
    }

    public static void SetOnlineDefault()
    {
        freeProjectile = AmmoManager.GetAmmo("Free");
        drillProjectile = AmmoManager.GetAmmo("Drill");
        shiled = AmmoManager.GetAmmo("Shield");
        drone = AmmoManager.GetAmmo("Drone");
        airForce = AmmoManager.GetAmmo("AirForce");

        // Clears the slots but not lastProjectilePack, so RestoreLastProjectile can bring back the
        // previous choices.
        lightProjectile = null;
        mediumProjectile = null;
        heavyProjectile = null;
    }

    public static void SetDevDefault()
    {
        freeProjectile = AmmoManager.GetAmmo("Free");
        drillProjectile = AmmoManager.GetAmmo("Drill");
        shiled = AmmoManager.GetAmmo("Shield");
        drone = AmmoManager.GetAmmo("Drone");
        airForce = AmmoManager.GetAmmo("AirForce");

        SetLightProjectile(AmmoManager.GetAmmo("Frozen"));
        SetMediumProjectile(AmmoManager.GetAmmo("Fire"));
        SetHeavyProjectile(AmmoManager.GetAmmo("Electrical"));
    }
    public static void SetOfflineDefault()
    {
        freeProjectile = AmmoManager.GetAmmo("Free");
        drillProjectile = AmmoManager.GetAmmo("Drill");
        shiled = AmmoManager.GetAmmo("Shield");
        drone = AmmoManager.GetAmmo("Drone");
        airForce = AmmoManager.GetAmmo("AirForce");

        SetLightProjectile(AmmoManager.GetAmmo("BEP"));
        SetMediumProjectile(AmmoManager.GetAmmo("Syring"));
        SetHeavyProjectile(AmmoManager.GetAmmo("Watermelon"));
    }

    public static bool isFull()
    {
        if (lightProjectile != null && mediumProjectile != null && heavyProjectile != null)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// A null argument returns true whenever any slot is empty, because it compares equal to that
    /// null slot.
    /// </summary>
    public static bool isExist(Ammo ammo)
    {
        if (ammo == lightProjectile || ammo == mediumProjectile || ammo == heavyProjectile)
        {
            return true;
        }
        return false;
    }
}

/// <summary>
/// Holds one ammo for each of the three slots; IsReady is true only when none of them is null.
/// </summary>
public struct ProjectilePack
{
    public Ammo light;
    public Ammo medium;
    public Ammo heavy;
    public bool IsReady()
    {
        if(light!=null && medium!=null && heavy!=null)
        {
            return true;
        }
        return false;
    }
}
