/*
 * Holds an item's upgrade level and the properties that turn it into values: each upgrade item
 * maps a level between 0 and maxUpgrade onto its min to max range by linear interpolation.
 * Subclasses override SetUpgrade to read those values after storing the level.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UpgradableItem : MonoBehaviour
{
    [Serializable]
    public class Properties
    {
        [Serializable]
        public class Item
        {
            public enum Type
            {
                Speed = 1,
                Damage = 2,
                AreaDamage = 3,
                Angle = 4,
                GroundLifeDistance = 5,
                AirLifeDistance = 6,
                DelayPerFire = 7,
                Special = 8
            }

            public Type type;
            public float minUpgradeValue;
            public float maxUpgradeValue;

            public float GetValueUpgrade(Properties properties, int upgradeNumber)
            {
                // Lerp clamps, so levels above maxUpgrade give the max value; e.g. min 10, max 30,
                // level 2 of 4 gives 20.
                return Mathf.Lerp(minUpgradeValue, maxUpgradeValue, (float)upgradeNumber / properties.maxUpgrade);
            }

            public Sprite GetIcon()
            {
                // These three types share the special icon; the others look up their icon by type
                // name.
                if (type == Type.DelayPerFire || type == Type.AirLifeDistance || type == Type.GroundLifeDistance)
                {
                    return ShareResource.GetAttributeIcon("special");
                }

                return ShareResource.GetAttributeIcon(type.ToString());
            }
        }

        public string name;
        public int unlockArmor;
        public int maxUpgrade;
        public UIAmmoIcon icon;
        public List<Item> upgradeItems = new List<Item>();

        public float GetValueUpgrade(Item item, int upgradeNumber)
        {
            return Mathf.Lerp(item.minUpgradeValue, item.maxUpgradeValue, (float)upgradeNumber / maxUpgrade);
        }
    }

    [NonSerialized]
    protected int upgrade;

    public Properties properties = new Properties();

    public virtual void SetUpgrade(int number)
    {
        upgrade = number;
    }
}
