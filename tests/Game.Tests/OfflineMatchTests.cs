using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Job 2: the offline two-player match on one device, from the try-again window's offline button: aim, pick
/// ammo, fire, damage, turns, the end and the rematch.
/// </summary>
[Collection("Scenes")]
public class OfflineMatchTests : IDisposable
{
    readonly string dir = Path.Combine(Path.GetTempPath(), "offline-tests-" + Guid.NewGuid().ToString("N"));

    public OfflineMatchTests()
    {
        Directory.CreateDirectory(dir);
    }

    public void Dispose()
    {
        GameRun.StopGame();
        PlayerPrefs.FilePath = null;
        try { Directory.Delete(dir, true); } catch (IOException) { }
    }

    [Fact]
    public void AnOfflineMatchIsPlayedToAWinnerAndRematched()
    {
        GameRun.Launch(dir, GameRun.FreePort());
        Assert.True(GameRun.RunUntil(() => AutoLogin_Scene.P != null && AutoLogin_Scene.P.tryAgainWindow.isOpen, 10));
        AutoLogin_Scene.P.PlayOffline();
        Assert.True(Play(() => GameReferee.P != null && GameReferee.P.GameRefereeIsStarted() && GameManager.P.canUse, 20));
        Assert.Equal("level_OldDesert", SceneManager.GetActiveScene().name);

        float startHealth = GameReferee.P.GetLeftTank().GetTank().health + GameReferee.P.GetRightTank().GetTank().health;
        int shots = 0;
        while (!GameReferee.P.endGame && shots < 40)
        {
            Assert.True(Play(() => GameReferee.P.endGame || (GameManager.P.canUse && !GameReferee.P.IsTurning()), 30));
            if (GameReferee.P.endGame)
            {
                break;
            }
            SessionPosition turn = GameReferee.P.turn;
            Revolver.instance.GoToSlot(shots % 2 == 0 ? 0 : 7);
            Play(() => false, 1.5f);
            Aim(GameReferee.P.GetCurrentTank(), GameReferee.P.GetUnCurrentTank());
            UIManager.P.Fire();
            Assert.True(Play(() => GameReferee.P.GetBulletsCount() > 0, 1));
            Assert.True(Play(() => GameReferee.P.turn != turn || GameReferee.P.endGame, 25));
            shots++;
        }
        Assert.True(GameReferee.P.endGame);
        Assert.True(GameReferee.P.GetLeftTank().GetTank().health + GameReferee.P.GetRightTank().GetTank().health < startHealth);
        Assert.True(Play(() => Match.GetWinnerPosition() != SessionPosition.None, 10));
        Assert.Equal(1, Match.GetWinnerPlayer().GetWinCount());

        // The end dialog's first button is the rematch: the battle loads again and the win stays counted.
        Play(() => false, 2);
        GameReferee ended = GameReferee.P;
        GameObject.Find("MessageBox").SendMessage("Ok");
        Assert.True(Play(() => GameReferee.P != null && GameReferee.P != ended && GameReferee.P.GameRefereeIsStarted() && GameManager.P.canUse, 20));
        Assert.Equal(1, Match.GetLeftPlayer().GetWinCount() + Match.GetRightPlayer().GetWinCount());
    }

    /// <summary>Steps 1/60 s frames as fast as they run (no network here) until done or the game-time limit.</summary>
    static bool Play(Func<bool> done, float seconds)
    {
        for (float t = 0; t < seconds; t += 1f / 60f)
        {
            if (done())
            {
                return true;
            }
            Engine.Step(1f / 60f);
        }
        return done();
    }

    /// <summary>
    /// Aims as a drag does: a 52 degree elevation and the power whose shell curve (speed squared over 12 per unit
    /// of fall) reaches the other tank, handed to the tank as new keys.
    /// </summary>
    static void Aim(TankController tank, TankController enemy)
    {
        Tank body = tank.GetTank();
        float angle = body.sessionPosition == SessionPosition.Right ? 52f : 128f;
        body.enterpolateTimerSource += 0.05f;
        tank.SetTubeAngle(angle, body.enterpolateTimerSource, true);
        Play(() => false, 0.3f);
        Transform spine = tank.gunTube1.gunSpine;
        Vector3 target = enemy.GetTank().GetPosition() + Vector3.up * 0.4f;
        float off = Vector3.Distance(spine.position, tank.gunTube1.firePoint.position);
        float dx = target.x - spine.position.x, dy = target.y - spine.position.y;
        float u = dx / spine.right.x - off;
        float speed2 = 12f * u * u / (spine.right.y * (u + off) - dy);
        body.enterpolateTimerSource += 0.05f;
        tank.SetPower(Mathf.Clamp01(speed2 / 50f / GameManager.P.maxBulletSpeed), body.enterpolateTimerSource);
        tank.SetTubeAngle(angle, body.enterpolateTimerSource, true);
        Play(() => false, 0.2f);
    }
}
