using System;
using System.IO;
using GameServerStandIn;
using UnityEngine;
using Xunit;

/// <summary>
/// Job 8: the daily wheel: the free spin pays the prize it stops on and starts its timer; until the timer runs
/// out the wheel shows its video side, and with no ad ready a press there gives nothing.
/// </summary>
[Collection("Scenes")]
public class SpinTests : GameTest
{
    [Fact]
    public void AFreeSpinPaysItsPrizeOnceAndTheNextPressWaitsForItsTimer()
    {
        server = GameRun.LoginWith(dir, account => { });
        UISpin spin = UpPanel.P.uiSpin;
        Assert.True(UISpin.ExistFreeSpin());
        Program.Click("DailySpinButton.onClick");
        Assert.True(GameRun.RunUntil(() => spin.window.isOpen, 2));
        long coins = GameNetwork.GetOnlineCoins(true), gems = GameNetwork.GetGem();

        Program.Click("Spin.Spin");
        Assert.True(GameRun.RunUntil(() => spin.IsWorking(), 2));
        Assert.True(GameRun.RunUntil(() => !spin.IsWorking(), 20));

        // At level 1 the wheel holds coins and gems only; the prize shown is the one paid, and the server has it.
        int prize = int.Parse(spin.collectCountText.text.TrimStart('+'));
        Assert.Equal(prize, GameNetwork.GetOnlineCoins(true) - coins + GameNetwork.GetGem() - gems);
        Assert.True(GameRun.RunUntil(() => (long)GameRun.StoredAccount(dir)["Coins"] + (long)GameRun.StoredAccount(dir)["Gems"] == coins + gems + prize, 5));
        Assert.Equal(8 * 3600, (double)GameRun.StoredAccount(dir)["Timers"]["FreeSpin"]["Time"]);
        Assert.False(UISpin.ExistFreeSpin());

        // Pressed again at once (no ad is ready here): the wheel turns to its video side and pays nothing.
        Program.Click("DailySpinButton.onClick");
        Program.Click("Spin.Spin");
        GameRun.RunUntil(() => false, 2);
        Assert.False(spin.IsWorking());
        Assert.Equal(UISpin.SpinState.Prim, spin.state);
        Assert.Equal(coins + gems + prize, GameNetwork.GetOnlineCoins(true) + GameNetwork.GetGem());
    }
}
