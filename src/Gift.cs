/*
 * A reward of a given GiftType whose amount or identifier is stored as text in an SString. GetData
 * yields the value to pay out, optionally derived from a level through TankToTank.Formula. Collect
 * hands that value to GameNetwork or AmmoManager according to the type. It then reports an
 * analytics resource event when it is given an item id other than None.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

[System.Serializable]
public class Gift
{
    public GiftType type;
    public SString data;
    public bool useLevel;
    public int round = 50;

    public Gift(JObject jO)
    {
        // Both keys must be present; type is read as an int and cast to GiftType.
        this.type = (GiftType)(int)jO["type"];
        this.data = new SString();
        this.data.value = (string)jO["data"];
    }

    public Gift(GiftType type, string data)
    {
        this.type = type;
        this.data = new SString();
        this.data.value = data;
    }

    public string GetData()
    {
        // With useLevel set, data holds a level, and the amount is rounded down to a multiple of
        // round: 1234 becomes 1200 when round is 50. round must not be zero.
        if (useLevel)
        {
            int amount = TankToTank.Formula.GiftCollect(int.Parse(this.data.value));
            amount = amount / round;
            amount = amount * round;
            return amount.ToString();
        }
        else
        {
            return this.data.value;
        }
    }

    public static Gift Parse(JObject jO)
    {
        return new Gift(jO);
    }

    public void Collect(AnalyticsManager.ItemIds analyticsItemId)
    {
        switch (type)
        {
            case GiftType.Coin:
                // Coin and Gem data must parse as a long or this throws. An achievement id that
                // fails to parse is skipped without error.
                GameNetwork.EarnCoins(long.Parse(GetData()), true, analyticsItemId);
                break;

            case GiftType.Gem:
                GameNetwork.EarnGems(long.Parse(GetData()), analyticsItemId);
                break;

            case GiftType.Achievement:
                int id = 0;
                if (int.TryParse(GetData(), out id))
                {
                    GameNetwork.UnlockAchivment(id);
                }
                break;

            case GiftType.PowerUp:
                // For power-ups the data is the ammo name, and one unit is granted.
                AmmoManager.GetAmmo(GetData()).BuyMulti(1, false);
                break;
        }

        if (analyticsItemId != AnalyticsManager.ItemIds.None)
        {
            AnalyticsManager.ResurceType resType = AnalyticsManager.ResurceType.None;
            int amount = 0;

            switch (type)
            {
                case GiftType.PowerUp:
                    // Matches the raw data text. Any other power-up name leaves the event with
                    // type None and amount 0, and so does an achievement gift.
                    switch (data.value)
                    {
                        case "Drone":
                            resType = AnalyticsManager.ResurceType.Drone;
                            amount = 1;
                            break;

                        case "AirForce":
                            resType = AnalyticsManager.ResurceType.AirForce;
                            amount = 1;
                            break;

                        case "Shield":
                            resType = AnalyticsManager.ResurceType.Shield;
                            amount = 1;
                            break;
                    }

                    break;

                case GiftType.Gem:
                    resType = AnalyticsManager.ResurceType.Gem;
                    amount = int.Parse(GetData());
                    break;

                case GiftType.Coin:
                    resType = AnalyticsManager.ResurceType.Coin;
                    amount = int.Parse(GetData());
                    break;
            }

            AnalyticsManager.AddResourceEvent(AnalyticsManager.ResourceEvent.Earn, resType, amount, analyticsItemId);
        }
    }
}
