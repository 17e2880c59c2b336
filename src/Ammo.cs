/*
 * Defines an upgradable ammo or power-up asset whose stock count, upgrade level and first-gift
 * flag live in GameNetwork online prefs keyed by the name from properties, so any instances with
 * the same name share that state. Prices, XP rewards and unlock checks come from
 * TankToTank.Formula and GameNetwork, with SuperPower ammo taking its own branch. Upgrade and
 * BuyMulti write through the count and upgradeLevel properties and award experience, and
 * CollectFirstGift grants a one-time stock by gun type.
 */
using System;
using UnityEngine;

[CreateAssetMenu]
[Serializable]
public class Ammo : UpgradableItem
{
    public int id;
    public bool active = true;
    public AmmoType ammoType = AmmoType.Changable;
    public AmmoLevel ammoLevel = AmmoLevel.Light;
    public bool comingSoon;

    public GunType gunType;

    public float damage
    {
        get
        {
            // Takes the first upgrade entry of type Damage and asks properties for its value at
            // the stored upgrade level.
            Properties.Item damageItem = properties.upgradeItems.Find((Properties.Item item) => { return item.type == Properties.Item.Type.Damage; });
            return properties.GetValueUpgrade(damageItem, upgradeLevel);
        }
    }

    public int count
    {
        set
        {
            // Stored under "SuperPower_" plus the name for every ammo type; each read or write
            // goes to online prefs, so count += n is a read followed by a write.
            GameNetwork.SetOnlinePrefsInteger("SuperPower_" + ammoName, value);
        }
        get
        {
            return GameNetwork.GetOnlinePrefsInteger("SuperPower_" + ammoName, 0);
        }
    }

    public string ammoName
    {
        get
        {
            return properties.name;
        }
    }
    public int  upgradeLevel

    {
        get
        {
            return GameNetwork.GetOnlinePrefsInteger("Ammo_" + ammoName + "_Upgrade", 0);
        }
        set
        {
            // The write is clamped to GetMaxUpgrade, so with a maximum of 5, setting 6 stores 5.
            GameNetwork.SetOnlinePrefsInteger("Ammo_" + ammoName + "_Upgrade", Mathf.Min(value, GetMaxUpgrade()));
        }
    }

    public int unlockArmor
    {
        get
        {
            return properties.unlockArmor;
        }
    }

    public Sprite sprite
    {
        get
        {
            return properties.icon.GetSprite();
        }
    }

    public int coinPrice
    {
        get
        {
            return TankToTank.Formula.BuyPowerupCost(ammoName);
        }
    }

    public UIAmmoIcon GetIcon()
    {
        UIAmmoIcon icon = properties.icon;
        icon.SetInfo(upgradeLevel);

        return icon;
    }

    public Sprite GetSprite()
    {
        return GetIcon().GetSprite();
    }

    public Sprite GetIconFromUpgrade(int upgradeLevel)
    {
        UIAmmoIcon icon = properties.icon;
        icon.SetInfo(upgradeLevel);

        return icon.GetSprite();
    }

    public int GetMaxUpgrade()
    {
        // GetPrefab returns this object, so while the asset is live the maximum comes from
        // properties.
        if (GetPrefab())
        {
            return properties.maxUpgrade;
        }

        return -1;

    }

    public bool firstGiftCollected
    {
        get
        {
            return GameNetwork.GetOnlinePrefsBoolean("Ammo_"+ ammoName + "_FirstGift", false);
        }
        set
        {
            GameNetwork.SetOnlinePrefsBool("Ammo_" + ammoName + "_FirstGift", value);
        }
    }

    public void Upgrade(bool addXp = true)
    {
        // The XP formulas below receive the level read back after this clamped increment.
        upgradeLevel++;
        if (addXp)
        {
            if (ammoType == AmmoType.SuperPower)
            {
                GameNetwork.AddExperience( TankToTank.Formula.PowerUpgradeXp(upgradeLevel, properties.name));
            }
            else
            {
                GameNetwork.AddExperience(TankToTank.Formula.BulletUpgradeXp(upgradeLevel, properties.name));
            }

        }

    }

    public void BuyMulti(int count = 1, bool addXp = false)
    {
        if (ammoType == AmmoType.SuperPower)
        {
            // SuperPower purchases award XP from the id and name once per call, whatever the
            // count; other types only change the count.
            GameNetwork.AddExperience(TankToTank.Formula.BuyPowerUpXp(id, properties.name));
        }
        this.count += count;
    }
    public void UseCount(int value = 1)
    {
        count -= value;
    }

    public UpgradableItem GetPrefab()
    {
        return this;
    }

    public bool isUnlock()
    {
        // SuperPower items unlock by player level and all others by armor, each compared against
        // the same unlockArmor value.
        if (ammoType == AmmoType.SuperPower)
        {
            if (unlockArmor <= GameNetwork.GetLevel())
            {
                return true;
            }
        }else
        {
            if (unlockArmor <= GameNetwork.GetArmor())
            {
                return true;
            }
        }

        return false;
    }

    public int GetUpgradePrice()
    {
        int price = 0;
        if (ammoType == AmmoType.SuperPower)
        {
             price = TankToTank.Formula.UpgradePowerUpCost(upgradeLevel, id, properties.name);
        }else if (ammoType == AmmoType.Changable)
        {
            price = TankToTank.Formula.UpgradeBulletCost(upgradeLevel, properties.name);
        }
        // Types other than SuperPower and Changable get a price of 0.
        return price;
    }

    public bool FirstGiftCollected()
    {
        if (ammoType == AmmoType.SuperPower)
        {
            return firstGiftCollected;
        }
        return false;
        
    }

    public void CollectFirstGift()
    {
        if (ammoType != AmmoType.SuperPower)
        {
            return;
        }
        // Gift sizes per gun type are AirForce 6, Drone 3 and Shield 9; any other gun type gets
        // nothing, yet the flag is still set. Each BuyMulti call also awards SuperPower purchase
        // XP.
        switch(gunType)
        {
            case GunType.AirForce:
                BuyMulti(6);
                break;
            case GunType.Drone:
                BuyMulti(3);
                break;
            case GunType.Shield:
                BuyMulti(9);
                break;
        }
        firstGiftCollected = true;
    }

    public bool IsMaxUpgrade()
    {
        // True once the stored level reaches the value GetMaxUpgrade returns.
        if (upgradeLevel >= GetMaxUpgrade())
        {
            return true;
        }
        return false;
    }
}
