using UnityEngine;
using Xunit;

/// <summary>
/// Job 5: the power-ups a player fires from the wheel in a match (the shield, the drone, the air force), each
/// doing its work; the sky objects' rules are tested with the offline match's banks.
/// </summary>
[Collection("Scenes")]
public class PowerUpTests : GameTest
{
    [Fact]
    public void AShieldADroneAndAnAirForceFiredFromTheirSlotsEachDoTheirWork()
    {
        // At level 5 the garage gives the first packs of all three (the league's garage is on the way). In the third
        // league (250 coins) a drone's burst at upgrade 0 takes 4 coins a bullet (in the first, 7 / 8 bullets: 0).
        GameRun.Matches(dir, 3);
        server = GameRun.LoginWith(dir, account => account["Level"] = 5);
        GameRun.StartLeagueMatch("League_3");
        Tank me = GameReferee.P.GetOwnerTank(), bot = GameReferee.P.GetOpponentTank();
        bot.controller.ai.shield_exist = bot.controller.ai.drone_exist = bot.controller.ai.airforce_exist = false;

        // The shield stands through the bot's turn: its shot takes nothing from the player.
        FirePowerUp(3);
        float health = me.health;
        Assert.True(GameRun.RunUntil(() => GameReferee.P.IsOwnerTurn() && GameManager.P.canUse, 60));
        Assert.Equal(health, me.health);
        Assert.Equal(8, AmmoManager.GetAmmo("Shield").count);

        // The drone's burst and the air force's missile take the bot's health, measured once each has done its work.
        health = bot.health;
        FirePowerUp(4, () => Drone.currentDrone != null, () => Drone.currentDrone == null && Object.FindObjectOfType<DroneBullet>() == null);
        Assert.True(bot.health < health);
        GameRun.RunUntil(() => !GameReferee.P.IsOwnerTurn(), 20);
        Assert.True(GameRun.RunUntil(() => GameReferee.P.IsOwnerTurn() && GameManager.P.canUse, 60));
        health = bot.health;
        FirePowerUp(5, () => Object.FindObjectOfType<AirForceBullet>() != null, () => Object.FindObjectOfType<AirForce>() == null && Object.FindObjectOfType<AirForceBullet>() == null);
        Assert.True(bot.health < health);
    }

    /// <summary>On the player's turn: the wheel turned to the power-up's slot and its Fire button pressed; then the
    /// power-up at work (from started to done), and the turn passes.</summary>
    static void FirePowerUp(int slot, System.Func<bool> started = null, System.Func<bool> done = null)
    {
        Assert.True(GameRun.RunUntil(() => GameReferee.P.IsOwnerTurn() && GameManager.P.canUse, 60));
        SessionPosition turn = GameReferee.P.turn;
        GameRun.Click("Revolver.GoToSlot " + slot);
        Assert.True(GameRun.RunUntil(() => Revolver.instance.slots[slot].transform.Find("Fire").gameObject.activeInHierarchy, 5));
        GameRun.Click("Slot" + slot + "/Fire.onClick");
        if (started != null)
        {
            Assert.True(GameRun.RunUntil(started, 10));
            Assert.True(GameRun.RunUntil(done, 30));
            return;
        }
        Assert.True(GameRun.RunUntil(() => GameReferee.P.turn != turn || GameReferee.P.endGame, 40));
    }
}
