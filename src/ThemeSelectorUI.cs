/*
 * Lists the visible themes of a TankProperties as clones of a hidden template slot inside a scroll
 * view, and handles a click on each slot. SetInfo stores the tank and rebuilds the list.
 * ChangeTankTheme applies an unlocked theme directly; for a locked theme it logs an analytics view
 * and opens a purchase box whose confirm callback unlocks the theme, rebuilds the list, applies
 * the theme and refreshes the panels.
 */
using UnityEngine;
using UnityEngine.UI;

public class ThemeSelectorUI : MonoBehaviour
{

	#region Variables

	public ThemeSlotUI themeSlot_ref;
	public ScrollRect themeListScroll;

	TankProperties targetTank;

	#endregion


	#region Unity Hooks

	public void Awake ()
	{
		// If the template sits under the content, hiding it also keeps it out of
		// RefreshThemeList's GetComponentsInChildren call, which skips inactive objects by
		// default, so the template is not destroyed along with the old slots.
		themeSlot_ref.gameObject.SetActive (false);
		if (themeListScroll == null) {
			themeListScroll = GetComponent<ScrollRect> ();
		}
	}

	void Update ()
	{
	}

	#endregion


	public void SetInfo (TankProperties target)
	{
		targetTank = target;
		RefreshThemeList ();
	}

	public void RefreshThemeList ()
	{
		var themes = themeListScroll.content.GetComponentsInChildren<ThemeSlotUI> ();
		foreach (var slot in themes) {
			Destroy (slot.gameObject);
		}
			
		for (int i = 0; i < targetTank.themes.Count; i++) {
			if (targetTank.themes [i].visible) {
				ThemeSlotUI newSlot = Instantiate (themeSlot_ref, themeListScroll.content);
				newSlot.transform.localScale = Vector3.one;
				newSlot.gameObject.SetActive (true);
				// Copying into a local gives each callback its own theme; capturing the loop
				// variable i would make every callback see its final value.
				var theme = targetTank.themes [i];

				newSlot.SetInfo (targetTank, theme, () => {
					ChangeTankTheme (targetTank, theme);
				});
			}
		}
	}

	public void ChangeTankTheme (TankProperties tp, TankTheme theme)
	{
		if (!tp.IsUnLockTheam (theme)) {
				AnalyticsManager.DesignEvent (AnalyticsManager.Event.View, AnalyticsManager.ItemIds.BuyTankTheme, "tank_" + tp.tankId + ":Theme_" + theme.id);
				UpgradeMessageBox.p.ShowTankTheme (tp, theme, () => {  
					AudioManager.PlayAudioFx (ShareResource.instance.buyAndUpgradeAudioFx, 0.6f, 1f, true, 0f);
					// The unlock comes before the rebuild so the new slots show the theme as
					// unlocked, and only then is the theme applied.
					tp.UnlockTheam (theme, true);
					RefreshThemeList ();
					tp.ChangeTheme (theme.id, false);  
					UpgradeMessageBox.p.ShowOutward (tp, null);
					Upgrade.p.RefreshControllPanel (false);
				}, () => { 
					UpgradeMessageBox.p.ShowOutward (tp, null);
				}
			);
		} else {
			tp.ChangeTheme (theme.id, false);  
			AudioManager.PlayAudioFx (ShareResource.instance.achivmentUnlock, 0.6f, 1f, true, 0f);
			UpgradeMessageBox.RefreshTankIcon ();
		}
	}

}
