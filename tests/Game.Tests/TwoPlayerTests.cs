using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Job 4: a league match between two people through the server: this start and a second one (the other phone), both
/// at level 3 in League_1; the server pairs them and passes each one's moves, shots, chat, voice and leaving on.
/// </summary>
[Collection("Scenes")]
public class TwoPlayerTests : GameTest
{
    [Fact]
    public void BothPlayTheMatchToItsEndSeeingTheSameShotsAndARematchStartsAnother()
    {
        GameRun.Matches(dir, 2);
        TwoPlayersPastTraining();
        StartMatchWithOther();
        for (int turn = 0; turn < 4; turn++)
        {
            other.FromNow();
            Assert.True(GameRun.RunUntil(() => GameManager.P.canUse || !GameReferee.P.IsOwnerTurn(), 10));
            if (GameReferee.P.IsOwnerTurn())
            {
                GameRun.PlayTurn();
                Assert.True(other.WaitFor("[hit]", 20));
            }
            else
            {
                Assert.True(OtherPlaysTurn());
            }
            if (turn < 3)
            {
                // The shell burst at the same place on both consoles, and both count the same coins for each tank.
                Assert.True(GameRun.RunUntil(() => SameHit(other.LastLine("[hit]"), GameReferee.P.lastBulletPos), 10));
                Assert.True(GameRun.RunUntil(SameCoins, 10));
            }
        }
        Assert.True(GameRun.RunUntil(() => SceneManager.GetActiveScene().name == "Result", 20));
        Assert.True(other.WaitFor("[scene] Result", 20));
        long me = GameNetwork.GetAccounId();
        bool won = Match.IsMyWinner();
        Assert.True(GameRun.RunUntil(() => (int)GameRun.StoredAccount(dir, me)["TotalPlay"] == 1, 10));
        Assert.Equal(won ? 1 : 0, (int)GameRun.StoredAccount(dir, me)["TotalWon"]);
        Assert.Equal(won ? 0 : 1, (int)GameRun.StoredAccount(dir, me - 1)["TotalWon"]);

        // The Result's buttons come on screen once its count is over; a press before that is refused.
        Assert.True(GameRun.RunUntil(() => Result.p.rematchBtn.gameObject.activeInHierarchy, 20));
        other.FromNow();
        GameRun.Click("RematchButton.onClick");
        Assert.True(other.WaitFor("I want to play again", 10));
        // The other's buttons come on screen once its own count is over: until then its press is refused.
        for (int i = 0; i < 20; i++)
        {
            other.Type("AcceptRematchButton.onClick");
            if (!other.WaitFor("is not on screen", 2))
            {
                break;
            }
            GameRun.RunUntil(() => false, 1);
        }
        Assert.True(GameRun.RunUntil(() => SceneManager.GetActiveScene().name == "level_OldDesert" && GameReferee.P != null && GameReferee.P.GameRefereeIsStarted(), 30));
        Assert.True(other.WaitFor("[scene] level_OldDesert", 20));
    }

    [Fact]
    public void AChatStickerAndAVoiceClipReachTheOtherOnceAndLeavingGivesTheOtherTheWin()
    {
        TwoPlayersPastTraining();
        var frames = new List<string>();
        server.Logger = line => { lock (frames) frames.Add(line); };
        StartMatchWithOther();

        GameRun.Click("radio.onClick");
        GameObject sticker = GameObject.Find("NewItem");
        string words = sticker.transform.Find("Text").GetComponent<TMPro.TextMeshProUGUI>().text;
        other.FromNow();
        GameRun.Click("NewItem.onClick");
        Assert.True(other.WaitFor("MessageBox/Message: " + words.TrimEnd('.'), 10));

        // Held for two seconds: the blank clip goes up to the server's voice side, the other downloads and plays it.
        GameRun.Click("radio.onClick");
        GameRun.Click("drag record 0 0 2");
        Assert.True(GameRun.RunUntil(() => { lock (frames) return frames.Exists(l => l.StartsWith("voice GET /voice/")); }, 20));
        Assert.True(other.WaitFor("DownloadFromServer", 10));
        // A clip whose upload fails (the voice side out of reach) is not sent on.
        typeof(GameNetwork).GetProperty("voiceLink").SetValue(GameNetwork.instance, "http://127.0.0.1:" + GameRun.FreePort() + "/");
        WalkieTalkie.P.Record();
        GameRun.RunUntil(() => false, 1.5);
        WalkieTalkie.P.Stop();
        GameRun.RunUntil(() => false, 2);
        lock (frames)
        {
            Assert.Single(frames.FindAll(l => l.EndsWith("MATCH_ACTION/CHAT_MESSAGE")));
            Assert.Single(frames.FindAll(l => l.EndsWith("MATCH_ACTION/VOICE")));
            Assert.Equal(2, frames.FindAll(l => l.EndsWith("MATCH_ACTION/SPEAKING")).Count);
        }

        Assert.True(GameRun.RunUntil(() => ControlPanel.p.leaveBtn.interactable && !ControlPanel.p.disableScreen.activeSelf, 40));
        GameRun.Click("LeaveButton.onClick");
        Assert.True(GameRun.RunUntil(GameRun.InMainMenu, 20));
        Assert.True(other.WaitFor("Opponent left!", 10));
        Assert.True(other.WaitFor("[scene] Result", 10));
    }

    /// <summary>Both at the league's garage, auto load and play; the server pairs the two (no bot) and both battles start.</summary>
    void StartMatchWithOther()
    {
        GameRun.RealTime = true;
        server.BotWaitSeconds = 120;
        foreach (string line in new[] { "MainMenu.SetLeague League_1", "Upgrade.AutoLoad", "PlayMatch.onClick" })
        {
            other.Type(line);
            GameRun.Click(line);
        }
        Assert.True(GameRun.RunUntil(() => GameReferee.P != null && GameReferee.P.GameRefereeIsStarted(), 40));
        Assert.False(Match.GetOpponentPlayer().isBot);
        Assert.True(other.WaitFor("[turn]", 20));
    }

    /// <summary>The other player's turn typed on its console: slot 6's shell, a drag from its tank, fire; its shell lands here.</summary>
    bool OtherPlaysTurn()
    {
        SessionPosition turn = GameReferee.P.turn;
        bool landed = false;
        // Typed again if its fire button did not take the press yet (the turn still starting there).
        for (int i = 0; i < 4 && !landed && GameReferee.P.turn == turn && !GameReferee.P.endGame; i++)
        {
            other.Type("Revolver.GoToSlot 6");
            other.WaitFor("[ammo]", 2);
            other.Type(GameRun.DragLine(GameReferee.P.GetOpponentTank().controller, 120f, 90f));
            other.WaitFor("local/power", 2);
            other.Type("FireButton.onClick");
            landed = GameRun.RunUntil(() => GameReferee.P.GetBulletsCount() > 0, 5);
        }
        GameRun.RunUntil(() => GameReferee.P == null || GameReferee.P.turn != turn || GameReferee.P.endGame, 30);
        return landed;
    }

    /// <summary>The other console's coins (its own tank on the left) as this game counts them.</summary>
    bool SameCoins()
    {
        return other.LastLine("PlayerLeft/Coin: ") == "[text] PlayerLeft/Coin: " + (int)Mathf.Max(GameReferee.P.GetOpponentTank().health, 0)
            && other.LastLine("PlayerRight/Coin: ") == "[text] PlayerRight/Coin: " + (int)Mathf.Max(GameReferee.P.GetOwnerTank().health, 0);
    }

    /// <summary>A "[hit] x …, y …" line of the other console at this game's burst point (one decimal printed).</summary>
    static bool SameHit(string line, Vector3 hit)
    {
        System.Text.RegularExpressions.Match m = Regex.Match(line ?? "", @"x (-?[0-9.]+), y (-?[0-9.]+)");
        return m.Success && Mathf.Abs(float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture) - hit.x) < 0.2f
            && Mathf.Abs(float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture) - hit.y) < 0.2f;
    }
}
