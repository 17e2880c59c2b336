/*
 * Chooses an ammo icon sprite by upgrade level from a list of entries, each covering a half-open
 * level range [x, y), and tints the graphic for locked or dimmed states.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIAmmoIcon : MonoBehaviour
{
	#region Variables

	public Image graphic;
	public Color lockColor = Color.black;
	public List<UpgradeIcon> upgradeIcons;

	#endregion

	#region Methods

	public void SetInfo (Ammo ammo)
	{
		// There is no break, so when ranges overlap the last matching entry wins; with no match
		// the sprite stays unchanged.
		foreach (var upgrade in upgradeIcons) {

			if (upgrade.InRange (ammo.upgradeLevel)) {
				graphic.sprite = upgrade.icon;
			}
		}
	}

	public void SetInfo (int upgradeLevel)
	{
		graphic.sprite = GetSpriteFromUpgrade (upgradeLevel);
	}

	public UpgradeIcon GetMaxUpgradeIcon ()
	{
		// Relies on a non-empty list whose last entry covers the highest levels.
		return upgradeIcons [upgradeIcons.Count - 1];
	}

	public Sprite GetSprite ()
	{
		return graphic.sprite;
	}

	public Sprite GetSpriteFromUpgrade (int upgradeLevel)
	{
		// Levels at or above the last entry's upper bound use its icon; for example, with a last
		// range of (3, 5), level 7 gets that icon.
		if (upgradeLevel >= GetMaxUpgradeIcon ().GetMaxRange ()) {
			return GetMaxUpgradeIcon ().icon;
		}
			

		foreach (var icon in upgradeIcons) {
			if (icon.InRange (upgradeLevel)) {
				return icon.icon;
			}
		}
		Debug.Log ("default Sprite Returned");
		return graphic.sprite;
	}

	public void ShowBlack ()
	{
		graphic.color = new Color (0.22f, 0.22f, 0.22f);
	}

	public void ShowNormal ()
	{
		graphic.color = Color.white;
	}

	public void SetLock (bool Lock)
	{
		if (Lock) {
			graphic.color = lockColor;
		} else {
			graphic.color = Color.white;
		}
	}

	[Serializable]
	public struct UpgradeIcon
	{
		public Sprite icon;
		public Vector2 upgradeRange;

		public bool InRange (int upgradeLevel)
		{
			// The lower bound is inclusive and the upper bound exclusive, so range (2, 4) accepts
			// levels 2 and 3 but not 4.
			if (upgradeLevel >= upgradeRange.x && upgradeLevel < upgradeRange.y) {
				return true;
			}
			return false;
		}

		public int GetMaxRange ()
		{
			return Mathf.RoundToInt (upgradeRange.y);
		}
	}

	#endregion
}
