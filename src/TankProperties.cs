/*
 * Holds a tank's saved unlock flag, upgrade level and theme in GameNetwork online prefs under keys
 * built from tankId, and applies them to the sibling TankUpgrade and TankColor components cached
 * in Awake, so every load call needs Awake to have run first. State reaches the components in
 * three ways: LoadProperties reads prefs, the TankData overload applies a snapshot without saving
 * the theme, and LoadCustomProperties shows a chosen theme and level as unlocked. UpgradeTank,
 * SaveProperties and ChangeColor write prefs and then call LoadProperties to reapply them. Costs
 * and XP come from TankToTank.Formula, keyed by tankId and level.
 */
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine;

public class TankProperties : MonoBehaviour
{
    [HideInInspector]
    public Tank tank;
    [HideInInspector]
    public TankColor tankColor;
    [HideInInspector]
    public TankUpgrade tankUpgrade;
    [HideInInspector]
    public TankController tankController;


    public int tankId;

    public int coinPrice;
    public int gemPrice;
    public int unlockLevel;
    public bool active = true;
    public bool selectable = true;
    public bool defultUnlock;
    public bool defultFullPimp;

    [HideInInspector]
    public bool unlock = true;

    public List<TankTheme> themes;

    private Transform lockIconTransform;

    void Awake()
    {
        tank = GetComponent<Tank>();
        tankColor = GetComponent<TankColor>();
        tankUpgrade = GetComponent<TankUpgrade>();
        tankController = GetComponent<TankController>();

        // The lock icon is optional; it starts hidden and is shown later only for locked tanks.
        lockIconTransform = transform.Find("lockIconSocket");
        if (lockIconTransform)
        {
            lockIconTransform.gameObject.SetActive(false);
        }

    }

    void Start()
    {

    }

    public void LoadProperties()
    {
        // For example, tankId 4 reads the keys "tank(4)theme", "tank(4)upgrade" and
        // "tank(4)unlock".
        int theme = GameNetwork.GetOnlinePrefsInteger("tank(" + tankId + ")theme", 0);
        int upgrade = GameNetwork.GetOnlinePrefsInteger("tank(" + tankId + ")upgrade", 0);
        unlock = GameNetwork.GetOnlinePrefsBoolean("tank(" + tankId + ")unlock", false);

        if (defultUnlock)
        {
            unlock = true;
        }

        // Full-pimp tanks always display level 2, whatever is saved.
        if (defultFullPimp)
        {
            upgrade = 2;
        }


        if (lockIconTransform)
        {
            lockIconTransform.gameObject.SetActive(unlock == false);
        }

        tankUpgrade.currentUpgrade = upgrade;
        TankTheme themeClass = GetThemeByeID(theme);
        // Passing true writes the theme id back to prefs; an id with no matching theme gives null
        // and leaves the current look.
        ChangeTheme(themeClass, true);

        // Runs after the upgrade is applied because ShowDark overrides currentUpgrade with 2, so a
        // locked tank previews its top level darkened.
        if (unlock == false)
        {
            ShowDark();
        }
        else
        {
            ShowNormal();
        }
        Debug.Log("LoadProperties " + theme + " " + upgrade + " " + unlock);
    }
    public void LoadProperties(TankData data)
    {
        tankId = data.id;
        unlock = data.isUnlock;
        if (defultFullPimp)
        {
            tankUpgrade.currentUpgrade = 2;
        }
        else
        {
            tankUpgrade.currentUpgrade = data.upgrade;
        }


        TankTheme themeClass = GetThemeByeID(data.theme);
        // Does not save, so applying a data snapshot leaves this tank's theme pref untouched.
        ChangeTheme(themeClass, false, false);

        if (lockIconTransform)
        {
            lockIconTransform.gameObject.SetActive(unlock == false);
        }

        if (unlock == false)
        {
            ShowDark();
        }
        else
        {
            ShowNormal();
        }
    }

    public void LoadCustomProperties(int themeId = -1, int upgrade = 1)
    {
        if (defultFullPimp)
        {
            tankUpgrade.currentUpgrade = 2;
        }
        else
        {
            tankUpgrade.currentUpgrade = upgrade;
        }
        // A negative themeId means the saved theme is used.
        if (themeId < 0)
        {
            themeId = GameNetwork.GetOnlinePrefsInteger("tank(" + tankId + ")theme", 0);
        }
        TankTheme themeClass = GetThemeByeID(themeId);
        // The tank is shown unlocked here regardless of saved state, and ChangeTheme below does
        // not save.
        unlock = true;
        ShowNormal();
        ChangeTheme(themeClass, false);
    }

    public void Refresh()
    {
    }

    public long GetPimpCost()
    {
        return TankToTank.Formula.PimpTankCost(tankId, GetUpgradeLevel());
    }

    public int GetPimpXp()
    {
        return TankToTank.Formula.PimpTankXp(tankId, GetUpgradeLevel());
    }

    public int GetBuyXp()
    {
        return TankToTank.Formula.BuyTankXp(tankId);
    }

    public long GetCost()
    {
        return TankToTank.Formula.BuyTankCost(tankId);
    }

    public void SaveProperties(int upgrade, int themeId)
    {
        GameNetwork.SetOnlinePrefsFloat("tank(" + tankId + ")theme", themeId);
        GameNetwork.SetOnlinePrefsInteger("tank(" + tankId + ")upgrade", upgrade);

        LoadProperties();
    }

    public void UpgradeTank(bool useEffect = false, bool addXp = true)
    {
        if (addXp)
        {
            // XP is computed from the saved level before the upgrade is applied.
            GameNetwork.AddExperience(TankToTank.Formula.PimpTankXp(tankId, GetUpgradeLevel()));
        }
        // Upgrade stops at level 2, and the resulting level is written back before LoadProperties
        // reads it again.
        tankUpgrade.Upgrade();
        GameNetwork.SetOnlinePrefsInteger("tank(" + tankId + ")upgrade", tankUpgrade.currentUpgrade);

        LoadProperties();

        tankColor.ColorEffect_0To1To0();

    }
    public void ChangeColor(float hue1, float hue2, bool useEffect = false)
    {
        tankColor.ChangeColor(hue1, hue2);

        GameNetwork.SetOnlinePrefsFloat("tank(" + tankId + ")hue1", hue1);
        GameNetwork.SetOnlinePrefsFloat("tank(" + tankId + ")hue2", hue2);

        // Reapplies the saved theme, level and lock state after the hues are stored.
        LoadProperties();
        if (useEffect)
        {
            tankColor.ColorEffect_0To1To0();
        }
    }

    public void ChangeTheme(TankTheme theme, bool saveTheme, bool useEffect = false)
    {
        if (theme == null)
        {
            return;
        }
        tankColor.ChangeTheme(theme);
        // Saving is skipped when no GameNetwork instance exists, but the theme is still shown.
        if (GameNetwork.instance != null && saveTheme)
        {

            GameNetwork.SetOnlinePrefsFloat("tank(" + tankId + ")theme", theme.id);
        }


        if (useEffect)
        {
            tankColor.ColorEffect_0To1To0();
        }
    }

    public void ChangeTheme(int themeId, bool useEffect = false)
    {
        TankTheme theme = GetThemeByeID(themeId);
        ChangeTheme(theme, true, useEffect);
    }

    public void Reset(bool useEffect = false)
    {
        // Resets upgrade and theme to 0, then sets the unlock pref back to the tank's default.
        SaveProperties(0, 0);
        if (defultUnlock == true)
        {
            GameNetwork.SetOnlinePrefsBool("tank(" + tankId + ")unlock", true);
        }else
        {
            GameNetwork.SetOnlinePrefsBool("tank(" + tankId + ")unlock", false);
        }

        if (useEffect)
        {
            tankColor.ColorEffect_0To1To0();
        }
    }

    public void BuyByGem()
    {

    }

    public void BuyByCoin()
    {
        // Requires coins strictly greater than coinPrice; Unlock then awards the purchase XP.
        if (GameNetwork.GetOnlineCoins(true) > coinPrice)
        {
            Unlock(false, true);
        }
    }
    public void Unlock(bool useEffect = false, bool addXp = true)
    {
        GameNetwork.SetOnlinePrefsBool("tank(" + tankId + ")unlock", true);
        unlock = true;
        ShowNormal();
        // This clears the level 2 that ShowDark applies to locked tanks; the saved upgrade pref is
        // not written here.
        tankUpgrade.currentUpgrade = 0;
        if (useEffect)
        {
            tankColor.DarkEffect_1To0();
        }
        if (lockIconTransform)
        {
            lockIconTransform.gameObject.SetActive(false);
        }

        if (addXp)
        {
            GameNetwork.AddExperience(TankToTank.Formula.BuyTankXp(tankId));
        }
    }

    public long GetThemePrice(TankTheme theme)
    {
        return TankToTank.Formula.PaintTankCost(tankId, theme.id);
    }

    public bool IsUnLockTheam(TankTheme theme)
    {
        // Theme 0 always counts as unlocked; others check a key such as "TankTheme_3.2_ulock" for
        // tank 3, theme 2.
        if (theme.id == 0)
        {
            return true;
        }
        return GameNetwork.GetOnlinePrefsBoolean("TankTheme_" + tankId + "." + theme.id + "_ulock", false);
    }

    public void UnlockTheam(TankTheme theme, bool addXp = true)
    {
        if (theme != null)
        {
            if (addXp)
            {
                GameNetwork.AddExperience(GetThemeUnlockXp(theme));
            }

            GameNetwork.SetOnlinePrefsBool("TankTheme_" + tankId + "." + theme.id + "_ulock", true);
        }

    }

    public int GetThemeUnlockXp(TankTheme theme)
    {
        return TankToTank.Formula.PaintTankXp(tankId, theme.id);
    }

    public bool IsUnlock()
    {
        if (defultUnlock)
        {
            return true;
        }
        return GameNetwork.GetOnlinePrefsBoolean("tank(" + tankId + ")unlock", false);
    }

    public void ShowDark()
    {
        tankColor.Dark = 0.9f;
        // Locked tanks are drawn with the level 2 sprites under a 0.9 darkening.
        tankUpgrade.currentUpgrade = 2;
    }
    public void ShowNormal()
    {
        tankColor.Dark = 0;
    }

    public bool IsMaxUpgrade()
    {
        // Level 2 is the cap, matching TankUpgrade.IsMaxUpgraded.
        return GetUpgradeLevel() >= 2 || defultFullPimp;
    }

    public TankTheme GetThemeByeID(int id)
    {
        foreach (TankTheme theme in themes)
        {
            if (theme.id == id)
            {
                return theme;
            }
        }
        // Returns null when no theme has the id; ChangeTheme treats null as no change.
        return null;
    }

    public TankData GetTankData()
    {
        // Built from prefs and defaults, not from the components' current display state.
        return new TankData()
        {
            isUnlock = IsUnlock(),
            id = this.tankId,
            theme = GameNetwork.GetOnlinePrefsInteger("tank(" + tankId + ")theme", 0),
            upgrade = GetUpgradeLevel()
        };
    }

    public int GetUpgradeLevel()
    {
        if (defultFullPimp)
        {
            return 2;
        }
        return GameNetwork.GetOnlinePrefsInteger("tank(" + tankId + ")upgrade", 0);
    }

    public void SetTankData(TankData tankData)
    {
        // Goes through LoadCustomProperties, so the tank is shown unlocked and nothing is saved; a
        // negative theme falls back to the saved one.
        LoadCustomProperties(tankData.theme, tankData.upgrade);
    }
}
