using System;
using System.IO;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// Job 7: the shop: gems buy coins at the server's rate; a gem pack goes through billing, which answers unpaid
/// here, and the server grants gems only for a receipt the store issued.
/// </summary>
[Collection("Scenes")]
public class ShopTests : GameTest
{
    [Fact]
    public void GemsBuyCoinsAtTheServersRateAndAnUnpaidGemPackGivesNoGems()
    {
        server = GameRun.LoginWith(dir, account => { });
        GameRun.Click("GemShopButton.onClick");
        Assert.True(Shop.instance.window.isOpen);

        // ShopItem4: 10 gems for 1,000 coins, after the exchange dialog's "Do IT!".
        GameRun.Click("ShopItem4.onClick");
        GameRun.Click("okButton.onClick");
        Assert.True(GameRun.RunUntil(() => (long)GameRun.StoredAccount(dir)["Coins"] == 2000, 5));
        Assert.Equal(10, (long)GameRun.StoredAccount(dir)["Gems"]);
        Assert.Equal("2,000", UpPanel.P.coin.text);
        Assert.Equal("10", UpPanel.P.gem.text);

        GameRun.Click("ShopItem0.onClick");
        Assert.Equal("Payment declined: the purchase was not paid", LastShortMessage());
        Assert.Equal("10", UpPanel.P.gem.text);
        Assert.Equal(10, (long)GameRun.StoredAccount(dir)["Gems"]);
    }

    [Fact]
    public void APaidGemPackIsGrantedOnlyForTheReceiptTheStoreIssued()
    {
        server = GameRun.LoginWith(dir, account => { });
        GameRun.Click("GemShopButton.onClick");

        // Paid, but the server never heard of the receipt: refused.
        BillingStore.TestPayNext("gems_100");
        GameRun.Click("ShopItem0.onClick");
        Assert.Equal("you cheat!", LastShortMessage());
        Assert.Equal(20, GameNetwork.GetGem());

        Action<string> issued = server.AddIssuedReceipt;
        BillingStore.TestReceiptIssued += issued;
        try
        {
            BillingStore.TestPayNext("gems_100");
            GameRun.Click("ShopItem0.onClick");
            Assert.True(GameRun.RunUntil(() => (long)GameRun.StoredAccount(dir)["Gems"] == 120, 5));
            Assert.Equal(120, GameNetwork.GetGem());
        }
        finally
        {
            BillingStore.TestReceiptIssued -= issued;
        }
    }

    static string LastShortMessage()
    {
        GameRun.RunUntil(() => UnityEngine.Object.FindObjectsOfType<ShortMessageUISlot>().Length > 0, 3);
        return UnityEngine.Object.FindObjectsOfType<ShortMessageUISlot>().Last().messageTxt.text;
    }
}
