/*
 * A store entry read from JSON. It can be bought either with real money for gems or by trading
 * gems for coins. Buy picks the flow from type and reports through optional success and failure
 * callbacks.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

[System.Serializable]
public class ShopItem
{
    public int index;
    public Type type;
    public string sku;
    public float price;
    public int count;
    public int count2;

    /// <summary>
    /// All six keys must be present. type is read as an int, so only 1 and 2 map to named values.
    /// </summary>
    public ShopItem(JObject jo)
    {
        index = (int)jo["index"];
        type = (Type)(int)jo["type"];
        sku = (string)jo["sku"];
        price = (float)jo["price"];
        count = (int)jo["count"];
        count2 = (int)jo["count2"];
    }

    /// <summary>
    /// Writes every field except index.
    /// </summary>
    public JObject JObject()
    {
        return new JObject
        {
            ["type"] = (int)this.type,
            ["sku"] = this.sku,
            ["price"] = this.price,
            ["count"] = this.count,
            ["count2"] = this.count2,
        };
    }

    public void Buy(System.Action onSuccess = null, System.Action<string> onFaild = null)
    {
        Debug.Log("item : " + sku + " success purchase");

        // A type outside the two handled values does nothing and calls neither callback.
        if (type == Type.Gem)
        {
            // Real-money flow: the store purchase returns a receipt, and GameNetwork.Purchase
            // checks it. Only after that check are analytics sent and count gems granted. A store
            // failure goes straight to onFaild.
            IAPManager.Purchase(sku, (id, receipt) =>
            {
                GameNetwork.Purchase(receipt, () =>
                {
                    // Price is passed in hundredths, so 2.5 becomes 250, truncated by the int
                    // cast.
                    AnalyticsManager.BusinessEvent((int)(price * 100), AnalyticsManager.ResurceType.Gem, sku);

                    GameNetwork.EarnGems(count, AnalyticsManager.ItemIds.GemPurchase);

                    if (onSuccess != null)
                    {
                        onSuccess();
                    }
                }, () =>
                {
                    if (onFaild != null)
                    {
                        onFaild("you cheat!");
                    }
                });
            }, onFaild);
        }
        else if (type == Type.GemToCoin)
        {
            // Spends count gems and grants count2 coins only when UseGems returns true.
            if (GameNetwork.UseGems(count, AnalyticsManager.ItemIds.GemToCoin))
            {
                GameNetwork.EarnCoins(count2, true, AnalyticsManager.ItemIds.GemToCoin);
                if (onSuccess != null)
                    onSuccess();
            }
            else
            {
                if (onFaild != null)
                    onFaild("not enogh gems");
            }
        }
    }

    public enum Type
    {
        Gem = 1,
        GemToCoin,
    }
}
