/*
 * Serves as the asset-backed registry of ammo definitions, answering static queries by scanning
 * the `AllAmmo` list of the singleton instance. Most queries filter by `ammoType`, `ammoLevel`,
 * `active` and `unlockArmor`, and sort the matches ascending by `unlockArmor`. `GetAmmoCount` and
 * `GetMaxArmor` cache their first nonzero result, in an instance field and a static field
 * respectively, and return it on later calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "AmmoManager", menuName = "AmmoManager", order = 1)]
public class AmmoManager : SingletonScriptableObject<AmmoManager>
{
	private static AmmoManager _p = null;

	public int testVariable;

	/// <summary>
	/// Every lookup in this class scans this list, so its order decides which entry wins when names
	/// repeat.
	/// </summary>
	public List<Ammo> AllAmmo;

	/// <summary>
	/// Cached number of Changable ammo entries; 0 means not yet computed.
	/// </summary>
	private int ammoCount;

	/// <summary>
	/// Static cache for `GetMaxArmor`, shared across instances; 0 means not yet computed.
	/// </summary>
	private static int maxArmor;

	/// <summary>
	/// Matches `properties.name` case-insensitively under the current culture and returns the first
	/// hit, or null when none matches or no instance exists.
	/// </summary>
	public static Ammo GetAmmo(string name)
	{
		if (!SingletonScriptableObject<AmmoManager>.Instance)
		{
			Debug.LogError("dont exist any instance of AmmoManager");
			return null;
		}
		return SingletonScriptableObject<AmmoManager>.Instance.AllAmmo.Find((Ammo i) => i.properties.name.Equals(name, StringComparison.CurrentCultureIgnoreCase));
	}

	/// <summary>
	/// Returns the Changable entries of one level, ordered from lowest to highest `unlockArmor`.
	/// List.Sort is unstable, so entries with equal `unlockArmor` may come back in any order.
	/// </summary>
	public static Ammo[] GetAmmoList(AmmoLevel ammoLevel)
	{
		List<Ammo> list = SingletonScriptableObject<AmmoManager>.Instance.AllAmmo.FindAll((Ammo x) => x.ammoType == AmmoType.Changable && x.ammoLevel == ammoLevel);
		list.Sort((Ammo x, Ammo y) => x.unlockArmor.CompareTo(y.unlockArmor));
		return list.ToArray();
	}

	/// <summary>
	/// Returns all Changable entries, optionally only the active ones, sorted ascending by
	/// `unlockArmor`.
	/// </summary>
	public static Ammo[] GetAmmoList(bool onlyActiveItem = false)
	{
		List<Ammo> list = SingletonScriptableObject<AmmoManager>.Instance.AllAmmo.FindAll((Ammo x) => x.ammoType == AmmoType.Changable);
		if (onlyActiveItem)
		{
			list = list.FindAll((Ammo x) => x.active == true);
		}
		list.Sort((Ammo x, Ammo y) => x.unlockArmor.CompareTo(y.unlockArmor));
		return list.ToArray();
	}

	public static int GetAmmoCount()
	{
		// With no Changable entries the count stays 0, so the list is rebuilt on every call.
		if (SingletonScriptableObject<AmmoManager>.Instance.ammoCount == 0)
		{
			SingletonScriptableObject<AmmoManager>.Instance.ammoCount = GetAmmoList().Length;
		}
		return SingletonScriptableObject<AmmoManager>.Instance.ammoCount;
	}

	/// <summary>
	/// Once the cached value is nonzero it is returned whatever `onlyActiveItem` is passed later.
	/// For example, if the active items unlock at 0, 4 and 9, the first call stores 9.
	/// </summary>
	public static int GetMaxArmor(bool onlyActiveItem = true)
	{
		if (maxArmor != 0)
		{
			return maxArmor;
		}
		Ammo[] ammoList = GetAmmoList(onlyActiveItem);
		foreach (Ammo ammo in ammoList)
		{
			if (ammo.unlockArmor > maxArmor)
			{
				maxArmor = ammo.unlockArmor;
			}
		}
		return maxArmor;
	}

	public static BulletBase GetBulletSourceByName(string name)
	{
		// Matches `ammoName` exactly and case-sensitively, unlike `GetAmmo`, which uses
		// `properties.name`.
		return SingletonScriptableObject<AmmoManager>.Instance.AllAmmo.Find((Ammo i) => i.ammoName.Equals(name)).GetPrefab().GetComponent<BulletBase>();
	}

	/// <summary>
	/// An entry with `unlockArmor` -1 is never returned, even though -1 is below every level. For
	/// example, at level 5 an active SuperPower unlocking at 3 is listed, but one marked -1 is not.
	/// </summary>
	public static List<string> GetAllPowerupsByLevel(int currentLevel)
	{
		List<string> list = new List<string>();
		foreach (Ammo item in SingletonScriptableObject<AmmoManager>.Instance.AllAmmo)
		{
			if (item.ammoType == AmmoType.SuperPower && item.unlockArmor <= currentLevel && item.unlockArmor != -1 && item.active)
			{
				list.Add(item.ammoName);
			}
		}
		return list;
	}

	/// <summary>
	/// The first entry whose `ammoName` matches decides the level; an unknown name yields
	/// `AmmoLevel.Base`.
	/// </summary>
	public static AmmoLevel BulletNameToAmmoLevel(string bulletName)
	{
		foreach (Ammo item in SingletonScriptableObject<AmmoManager>.Instance.AllAmmo)
		{
			if (bulletName.Equals(item.ammoName))
			{
				return item.ammoLevel;
			}
		}
		return AmmoLevel.Base;
	}

	/// <summary>
	/// Applies the same -1 and active rules as `GetAllPowerupsByLevel`, and also requires the
	/// Bullet gun type and the given ammo level.
	/// </summary>
	public static List<string> GetAllBulletByLevel(AmmoLevel ammoLevel, int currentLevel)
	{
		List<string> list = new List<string>();
		foreach (Ammo item in SingletonScriptableObject<AmmoManager>.Instance.AllAmmo)
		{
			if (item.ammoType == AmmoType.Changable && item.gunType == GunType.Bullet && item.ammoLevel == ammoLevel && item.unlockArmor <= currentLevel && item.unlockArmor != -1 && item.active)
			{
				list.Add(item.ammoName);
			}
		}
		return list;
	}

	/// <summary>
	/// Returns still-locked entries of any type whose `unlockArmor` is at most `armor`, cheapest
	/// first.
	/// </summary>
	public static List<Ammo> GetArmorItems(int armor)
	{
		List<Ammo> source = SingletonScriptableObject<AmmoManager>.Instance.AllAmmo.FindAll((Ammo x) => !x.isUnlock() && x.unlockArmor <= armor);
		source.Sort((Ammo x, Ammo y) => x.unlockArmor.CompareTo(y.unlockArmor));
		return source;
	}

	/// <summary>
	/// Returns the locked entry with the lowest `unlockArmor`, or null once everything is unlocked.
	/// </summary>
	public static Ammo GetNextArmorItem()
	{
		List<Ammo> source = SingletonScriptableObject<AmmoManager>.Instance.AllAmmo.FindAll((Ammo x) => x.isUnlock() == false);
		source.Sort((Ammo x, Ammo y) => x.unlockArmor.CompareTo(y.unlockArmor));
		if (source.Count > 0)
		{
			return source[0];
		}
		return null;
	}
}
