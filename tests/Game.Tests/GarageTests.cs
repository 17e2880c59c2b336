using System;
using System.IO;
using System.Text.RegularExpressions;
using GameServerStandIn;
using UnityEngine;
using Xunit;

/// <summary>
/// Job 6: the garage (MainMenu.SetLeague opens it): buying a tank, and the rules its purchases rest on: the
/// prices from the server's curves, the way each price is paid, the levels that allow an upgrade.
/// </summary>
[Collection("Scenes")]
public class GarageTests : GameTest
{
    [Fact]
    public void ATankBoughtWithCoinsIsUnlockedAndStaysSoOnTheNextLaunch()
    {
        server = GameRun.LoginWith(dir, account => { account["Level"] = 3; account["Coins"] = 3000; account["DefenceLevel"] = 3; });
        OpenGarage();
        // The first open after a launch shows the defence the server keeps.
        Assert.Equal("3/20", Upgrade.p.defenceUpgradeProgress.sliderLable.text);
        // The card the list is sent to (as a tap on a card out of focus does) is its focused and current item.
        ScrollRectSnap list = Upgrade.p.gunList;
        RectTransform heavy = Array.Find(list.GetAllContetnRectTransform(), card => card.name == "Heavy Item");
        list.GoToContetn(heavy);
        Assert.Same(heavy, list.GetFocusedItem());
        Assert.Same(heavy, list.GetCurrentContetn());
        GameRun.Click("Upgrade.NextTank");
        TankProperties tank = UIGameTanks.p.GetCurrentTank().GetComponent<TankProperties>();
        Assert.Equal(1, tank.tankId);
        Assert.False(tank.IsUnlock());

        // Tank 1 costs the server's buyTankCost curve at 2: 2,500 coins.
        GameRun.Click("BuyTank.onClick");
        Assert.Equal("2,500", Value(UpgradeMessageBox.p.buyBtn));
        Assert.True(GameRun.RunUntil(() => UpgradeMessageBox.p.buyBtn.GetComponent<UnityEngine.UI.Button>().interactable && UpgradeMessageBox.p.buyBtn.gameObject.activeInHierarchy, 5));
        GameRun.Click("UpgradeBuy.onClick");
        Assert.True(GameRun.RunUntil(() => (long)GameRun.StoredAccount(dir)["Coins"] == 500, 10));
        // The top bar leaves out the league's stake (50), held until an opponent is found.
        Assert.Equal("450", UpPanel.P.coin.text);
        Assert.True(tank.IsUnlock());

        GameRun.StopGame();
        GameRun.Launch(dir, server.Port);
        Assert.True(GameRun.RunUntil(GameRun.InMainMenu, 20));
        Assert.True(TankManager.GetTankPrefabById(1).GetComponent<TankProperties>().IsUnlock());
    }

    [Fact]
    public void EachPriceIsPaidAsItsSizeAllowsAndTooLittleOpensTheShopAndTakesNothing()
    {
        server = GameRun.LoginWith(dir, account => { account["Level"] = 8; account["Coins"] = 200; account["Gems"] = 0; });
        OpenGarage();
        UpgradeMessageBox box = UpgradeMessageBox.p;

        // Up to the video price (100 coins) coins or a video (no ad is ready here, so coins only); between 10,000
        // and 30,000 coins or gems; power-ups gems only.
        GameRun.Click("Upgrade.UpgradeSelectedTank");
        Assert.Equal("100", Value(box.buyBtn));
        Assert.True(box.buyBtn.gameObject.activeSelf);
        Assert.False(box.buyGemBtn.gameObject.activeSelf);
        Assert.False(box.videoBtn.gameObject.activeSelf);
        GameRun.Click("Upgrade.NextTank");
        GameRun.Click("Upgrade.NextTank");
        GameRun.Click("BuyTank.onClick");
        Assert.Equal("15,000", Value(box.buyBtn));
        Assert.Equal("150", Value(box.buyGemBtn));
        Assert.True(box.buyBtn.gameObject.activeSelf && box.buyGemBtn.gameObject.activeSelf);
        GameRun.Click("PowerUp3.onClick");
        Assert.False(box.buyBtn.gameObject.activeSelf);
        Assert.True(box.buyGemBtn.gameObject.activeSelf);

        // No gems for the shields: the gem shop opens and nothing is taken or given.
        int shields = AmmoManager.GetAmmo("Shield").count;
        GameRun.Click("UpgradeBuyGem.onClick");
        Assert.True(Shop.instance.window.isOpen);
        Assert.Equal(shields, AmmoManager.GetAmmo("Shield").count);
        Shop.instance.window.Hide();

        // 200 coins do not pay the first armour (250): the coin shop opens, the coins and the armour stay.
        GameRun.Click("Upgrade.UpgradeArmor");
        GameRun.Click("UpgradeBuy.onClick");
        Assert.True(Shop.instance.window.isOpen);
        Assert.Equal(0, GameNetwork.GetArmor());
        Assert.Equal(200, (long)GameRun.StoredAccount(dir)["Coins"]);
    }

    [Fact]
    public void AnUpgradeTakesItsCurvePriceRaisesItsLevelAndWaitsForThePlayersLevel()
    {
        server = GameRun.LoginWith(dir, account => { account["Coins"] = 1000; });
        OpenGarage();

        // BEP: upgradeBulletCost at level+1 times its BEP_Cost (1.0): 150 coins, then 300.
        Ammo bep = AmmoManager.GetAmmo("BEP");
        GameRun.Click("Light Item/upgradeBtn.onClick");
        Assert.Equal("150", Value(UpgradeMessageBox.p.buyBtn));
        GameRun.Click("UpgradeBuy.onClick");
        Assert.Equal(1, bep.upgradeLevel);
        Assert.Equal(300, bep.GetUpgradePrice());

        // Armour 1 is allowed from level 1 and costs tankArmoryCost(1), 250; armour 2 waits for level 3.
        GameRun.Click("Upgrade.UpgradeArmor");
        Assert.Equal("250", Value(UpgradeMessageBox.p.buyBtn));
        GameRun.Click("UpgradeBuy.onClick");
        Assert.Equal(1, GameNetwork.GetArmor());
        Assert.True(GameRun.RunUntil(() => (long)GameRun.StoredAccount(dir)["Coins"] == 600 && (int)GameRun.StoredAccount(dir)["ArmorLevel"] == 1, 5));
        Assert.Equal("1/3", Upgrade.p.armorUpgradeProgress.sliderLable.text);
        GameRun.Click("Upgrade.UpgradeArmor");
        Assert.False(UpgradeMessageBox.p.upgradeWindow.isOpen);
        Assert.Equal(1, GameNetwork.GetArmor());
        Assert.Equal(600, GameNetwork.GetOnlineCoins(false));

        // Tank 1 opens at level 3: its panel shows the lock, and the buy button is not there to press.
        GameRun.Click("Upgrade.NextTank");
        GameRun.Click("BuyTank.onClick");
        Assert.False(UpgradeMessageBox.p.upgradeWindow.isOpen);

        // A card placed with its ammo already set draws that ammo's icon when it starts.
        AmmoItem card = UnityEngine.Object.Instantiate(Upgrade.p.ammoItem_ref, Upgrade.p.ammoItem_ref.transform.parent);
        card.item = bep;
        card.gameObject.SetActive(true);
        GameRun.RunUntil(() => false, 0.2);
        Assert.NotNull(card.icon.GetComponentInChildren<UIAmmoIcon>());
    }

    /// <summary>The league button as the player presses it: the league's entry is checked and the garage opens.</summary>
    static void OpenGarage()
    {
        GameRun.Click("MainMenu.SetLeague League_1");
        Assert.True(GameRun.RunUntil(() => MainMenu.p.currentMenu.menuName == "Upgrade" && Upgrade.p.isActiveAndEnabled, 5));
        GameRun.RunUntil(() => false, 1);
    }

    /// <summary>The price a pay button shows, without its coin or gem sprite.</summary>
    static string Value(CustomButton button) => Regex.Replace(button.valueLable.text, "<[^>]*>", "");
}
