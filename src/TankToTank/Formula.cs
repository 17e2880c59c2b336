/*
 * Turns remotely configured values from GameNetwork into integer XP rewards and prices. Most
 * results multiply a GameNetwork.RemoteEvalulateLineValue lookup, taken at a level, by a
 * multiplier from GameNetwork.RemoteKeyValueFloat or a second line value. The float product is
 * then cast to int, which drops the fraction, so 12.9 becomes 12. Zero-based indices are passed as
 * index + 1.
 */
using UnityEngine;

namespace TankToTank
{
    public static class Formula
    {
        public static int DefenceUpgradeXp()
        {
            // The next level's XP comes from the current defence level plus one.
            return (int) GameNetwork.RemoteEvalulateLineValue("tankDefenseXp", GameNetwork.GetDefenceLevel() + 1);
        }

        public static int GetMaxDefence()
        {
            return (int) GameNetwork.RemoteKeyValueFloat("maxDefense");
        }

        public static int ArmoryUpgradeXp()
        {
            // Armory XP reuses the tankDefenseXp line at armor level + 1 and scales it by
            // tankArmoryXp_mag.
            return (int)(GameNetwork.RemoteEvalulateLineValue("tankDefenseXp", GameNetwork.GetArmor() + 1) * GameNetwork.RemoteKeyValueFloat("tankArmoryXp_mag"));
        }

        public static int PowerUpgradeXp(int upgradeIndex, string ammoName)
        {    
            // The multiplier key is the ammo name with "_XP" appended, so each ammo type needs its
            // own entry.
            return (int)(GameNetwork.RemoteEvalulateLineValue("tankDefenseXp", upgradeIndex + 1) * GameNetwork.RemoteKeyValueFloat(ammoName + "_XP"));
        }

        public static int BuyPowerUpXp(int upgradeIndex, string powerupName)
        {
            // The multiplier key is the powerup name with "_BuyXP" appended.
            return (int)(GameNetwork.RemoteEvalulateLineValue("tankDefenseXp", upgradeIndex + 1) * GameNetwork.RemoteKeyValueFloat(powerupName + "_BuyXP"));
        }

        public static int BulletUpgradeXp(int upgradeIndex, string ammoName)
        {
            return (int)(GameNetwork.RemoteEvalulateLineValue("tankDefenseXp", upgradeIndex + 1) * GameNetwork.RemoteKeyValueFloat(ammoName + "_XP"  ) );
        }

        public static int BuyTankXp(int tankIndex)
        {
            return (int)(GameNetwork.RemoteEvalulateLineValue("tankDefenseXp", tankIndex + 1) * GameNetwork.RemoteKeyValueFloat("buyTankXp_mag"));
        }

        public static int VideoAdXp()
        {
            // Uses the current level as is, without the + 1 offset used by the other lookups.
            return (int)(GameNetwork.RemoteEvalulateLineValue("tankDefenseXp", GameNetwork.GetLevel()) * GameNetwork.RemoteKeyValueFloat("spinVideoAdXp_mag"));
        }

        public static int VideoAdCoinCost()
        {
            return (int)GameNetwork.RemoteKeyValueFloat("videoCoinValue");
        }

        public static int PimpTankXp(int tankIndex, int pimpIndex)
        {
            // Both the tank's XP and the customisation multiplier are line values, taken at
            // tankIndex + 1 and pimpIndex + 1.
            return (int)(GameNetwork.RemoteEvalulateLineValue("tankDefenseXp", tankIndex + 1) * GameNetwork.RemoteEvalulateLineValue("pimpTankXpMag", pimpIndex + 1 ));
        }

        public static int PaintTankXp(int tankIndex, int themeIndex)
        {
            return (int)(GameNetwork.RemoteEvalulateLineValue("tankDefenseXp", tankIndex + 1) * GameNetwork.RemoteEvalulateLineValue("paintTankXpMag", themeIndex + 1)); 
        }

        public static int PimpTankCost(int tankIndex, int pimpIndex)
        {
            return (int)(GameNetwork.RemoteEvalulateLineValue("buyTankCost", tankIndex + 1) * GameNetwork.RemoteEvalulateLineValue("pimpTankCostMag", pimpIndex + 1) );
        }

        public static long PaintTankCost(int tankIndex, int themeIndex)
        {
            // The product is cast to int before being widened to long.
            return (int)(GameNetwork.RemoteEvalulateLineValue("buyTankCost", tankIndex + 1) * GameNetwork.RemoteEvalulateLineValue("paintTankCostMag", themeIndex + 1));
        }

        public static int BattleEntryCost(int battleIndex)
        {
            // battleIndex is passed without an offset.
            return (int)GameNetwork.RemoteEvalulateLineValue("battleSceneCost", battleIndex);
        }

        public static int DefenceUpgradeCost()
        {
            return (int)GameNetwork.RemoteEvalulateLineValue("tankDefenseCost", GameNetwork.GetDefenceLevel() + 1);
        }

        public static int ArmoryUpgradeCost()
        {
            return  (int)GameNetwork.RemoteEvalulateLineValue("tankArmoryCost", GameNetwork.GetArmor() + 1);
        }

        public static int UpgradeBulletCost(int upgradeIndex, string ammoName)
        {
            Debug.Log("BulletUpgradeCost = " + ammoName);
            return (int)(GameNetwork.RemoteEvalulateLineValue("upgradeBulletCost", upgradeIndex + 1) * GameNetwork.RemoteKeyValueFloat(ammoName + "_Cost") );
        }

        public static int BuyTankCost(int tankIndex)
        {
            return (int)GameNetwork.RemoteEvalulateLineValue("buyTankCost", tankIndex + 1);
        }

        public static int UpgradePowerUpCost(int upgradeIndex, int powerupIndex, string powerupName)
        {
            // Uses the buyTankCost line at upgradeIndex + 1, scaled by powerupName + "_Cost";
            // powerupIndex plays no part.
            return (int)(GameNetwork.RemoteEvalulateLineValue("buyTankCost", upgradeIndex + 1) * GameNetwork.RemoteKeyValueFloat(powerupName + "_Cost"));
        }

        public static int BuyPowerupCost(string ammoName)
        {
            return (int)GameNetwork.RemoteKeyValueFloat(ammoName + "_BuyCost");
        }

        public static int BuyAvatarCost(int avatarIndex)
        {
            // The base is the tankDefenseCost line at level 1, the same for every avatar.
            return (int)(GameNetwork.RemoteEvalulateLineValue("tankDefenseCost", 1) * GameNetwork.RemoteEvalulateLineValue("buyAvatarCostMag", avatarIndex + 1));
        }

        public static int GemToCoin(int gems)
        {
            // The rate is truncated before multiplying: a rate of 2.5 turns 10 gems into 20 coins,
            // not 25.
            return gems * (int)GameNetwork.RemoteKeyValueFloat("gemCoinRate");
        }

        public static float CoinToGem(long coins)
        {
            // The result is returned as a float and is not rounded.
            return coins * GameNetwork.RemoteKeyValueFloat("coinGemRate");
        }

        public static int GiftCollect(int dataCount)
        {
            // The reward scales with giftRewardMag at the current level and is truncated after
            // multiplying by dataCount.
            return (int)(dataCount * GameNetwork.RemoteEvalulateLineValue("giftRewardMag", GameNetwork.GetLevel()));
        }
    }
}
