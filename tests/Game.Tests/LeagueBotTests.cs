using System;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Job 3: a league match against the server's bot, which the client's own TankAi plays: the league's stake,
/// the turns, the Result's coins, XP and cups, kept by the server; then the reward rules and the AI's choice.
/// </summary>
[Collection("Scenes")]
public class LeagueBotTests : GameTest
{
    [Fact]
    public void ALeagueMatchAgainstTheBotEndsInTheResultAndTheServerKeepsItsRewards()
    {
        GameRun.Matches(dir, 2);
        server = GameRun.LoginWith(dir, account => account["Level"] = 3);
        GameRun.StartLeagueMatch();
        Assert.True(Match.GetOpponentPlayer().isBot);
        Assert.True(GameRun.RunUntil(() => (long)GameRun.StoredAccount(dir)["Coins"] == 950, 5));
        int experience = GameNetwork.GetExperience();

        // The player's turns by typed lines; the bot's by its TankAi, which fires too.
        int botShots = 0;
        while (SceneManager.GetActiveScene().name == "level_OldDesert")
        {
            if (GameReferee.P.GameRefereeIsStarted() && GameReferee.P.IsOwnerTurn() && GameManager.P.canUse && !GameReferee.P.endGame)
            {
                GameRun.PlayTurn();
            }
            else if (!GameReferee.P.IsOwnerTurn() && GameReferee.P.GetBulletsCount() > 0)
            {
                botShots++;
                GameRun.RunUntil(() => GameReferee.P == null || GameReferee.P.GetBulletsCount() == 0, 20);
            }
            GameRun.RunUntil(() => false, 0.2);
        }
        Assert.True(botShots > 0);
        Assert.True(GameRun.RunUntil(() => SceneManager.GetActiveScene().name == "Result" && Result.p.xpText.text.StartsWith("+"), 20));

        // What the Result shows is what the server keeps: the XP, the pot for a winner, a play and its cups.
        bool won = Match.IsMyWinner();
        int xp = int.Parse(Result.p.xpText.text.TrimStart('+'));
        long coins = 950 + (won ? Match.GetWinnerCoins() : 0);
        Assert.True(GameRun.RunUntil(() => (int)GameRun.StoredAccount(dir)["TotalPlay"] == 1 && (long)GameRun.StoredAccount(dir)["Coins"] == coins, 10));
        JObject stored = GameRun.StoredAccount(dir);
        Assert.Equal(experience + xp, GameNetwork.GetExperience());
        Assert.Equal(won ? 10 : 0, (int)stored["Cup"]);
        Assert.Equal(won ? 1 : 0, (int)stored["TotalWon"]);

        GameRun.StopGame();
        GameRun.Launch(dir, server.Port);
        Assert.True(GameRun.RunUntil(GameRun.InMainMenu, 20));
        Assert.Equal(coins.ToString("N0", System.Globalization.CultureInfo.InvariantCulture), UpPanel.P.coin.text);
        Assert.StartsWith(experience + xp + " ", UpPanel.P.xp.text);
    }

    [Fact]
    public void AWinPaysThePotWithWinXpAndCupsALossTheLoseXpOnly()
    {
        GameRun.Matches(dir, 1);
        server = GameRun.LoginWith(dir, account => account["Level"] = 3);

        // Won: the bot is left with less health than a heavy shell takes.
        GameRun.StartLeagueMatch();
        int experience = GameNetwork.GetExperience();
        Finish(GameReferee.P.GetOpponentTank().controller);
        Assert.True(Match.IsMyWinner());
        // 950 after the stake, then the pot (twice the stake) or the winner's health if more.
        Assert.True(GameRun.RunUntil(() => (int)GameRun.StoredAccount(dir)["TotalWon"] == 1, 20));
        Assert.True(GameRun.RunUntil(() => GameNetwork.GetOnlineCoins(false) == 950 + Match.GetWinnerCoins(), 10));
        Assert.True(Match.GetWinnerCoins() >= 100);
        Assert.Equal(10, (int)GameRun.StoredAccount(dir)["Cup"]);
        // Win XP: winXp at level 3 (41.1) times 0.8..1.2; league 1 adds nothing, a bot with more cups a tenth of it.
        int winXp = GameNetwork.GetExperience() - experience;
        Assert.InRange(winXp, 32, 53);
        // An extra coin effect (extra coins over a tenth of the pot, a series bonus) flies its coins, but no more XP.
        Result.p.extraCoins_Txt.text = "";
        Result.p.StartCoroutine(Result.p.ExtraCoinEffect(100, "Extra Coins"));
        Assert.True(GameRun.RunUntil(() => Result.p.extraCoins_Txt.text == "0", 10));
        Assert.Equal(experience + winXp, GameNetwork.GetExperience());

        // Lost: the player's own shell takes its last health; loseXp at level 3 is 13, and the cups go down.
        long coins = GameNetwork.GetOnlineCoins(false);
        GameRun.Click("Result.GoToMenu");
        Assert.True(GameRun.RunUntil(GameRun.InMainMenu, 20));
        // Back at the main menu, not in a garage whose stake was spent: the next match pays its own.
        Assert.Equal("MainMenu", MainMenu.p.currentMenu.menuName);
        GameRun.StartLeagueMatch();
        experience = GameNetwork.GetExperience();
        Finish(GameReferee.P.GetOwnerTank().controller);
        Assert.False(Match.IsMyWinner());
        Assert.True(GameRun.RunUntil(() => (int)GameRun.StoredAccount(dir)["TotalLose"] == 1, 20));
        Assert.True(GameRun.RunUntil(() => GameNetwork.GetExperience() > experience, 10));
        Assert.Equal(experience + 13, GameNetwork.GetExperience());
        Assert.Equal(coins - 50, GameNetwork.GetOnlineCoins(false));
        Assert.Equal(5, (int)GameRun.StoredAccount(dir)["Cup"]);
    }

    [Fact]
    public void LeavingTheMatchmakingScreenCancelsTheSearchAndGivesTheStakeBack()
    {
        server = GameRun.LoginWith(dir, account => account["Level"] = 3);
        server.BotWaitSeconds = 60;
        GameRun.Click("MainMenu.SetLeague League_1");
        GameRun.Click("Upgrade.AutoLoad");
        GameRun.Click("PlayMatch.onClick");
        Assert.True(GameRun.RunUntil(() => MathThePlayerLevel.P != null && MathThePlayerLevel.P.leaveBtn.gameObject.activeInHierarchy, 20));
        GameRun.Click("LeaveButton.onClick");
        GameRun.Click("cancelButton.onClick");
        Assert.True(GameRun.RunUntil(GameRun.InMainMenu, 20));
        Assert.Equal("1,000", UpPanel.P.coin.text);
        Assert.Equal(1000, (long)GameRun.StoredAccount(dir)["Coins"]);
        GameRun.RunUntil(() => false, 2);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ABotLowOnHealthSpendsItsDroneBeforeAnyShot()
    {
        GameRun.Matches(dir, 3);
        // Level 3 against a bot of 2 to 4: the helicopter, whose bullet gift weighs more, never comes under level 5.
        server = GameRun.LoginWith(dir, account => account["Level"] = 3);
        GameRun.StartLeagueMatch();
        TankController bot = GameReferee.P.GetOpponentTank().controller;
        // A turn of the bot's before (when it begins) is over, and the player's turn is played.
        Assert.True(GameRun.RunUntil(() => GameReferee.P.IsOwnerTurn() && GameManager.P.canUse, 60));
        GameRun.PlayTurn();
        // On its turn: its drone and no air force (the two weigh alike), under 30% of its stake (50) left, empty banks.
        bot.ai.drone_exist = true;
        bot.ai.airforce_exist = false;
        bot.GetTank().health = 10f;
        GameReferee.P.smallBank.coins = 0f;
        GameReferee.P.bigBank.coins = 0f;
        Assert.True(GameRun.RunUntil(() => !GameReferee.P.IsOwnerTurn() && (Drone.currentDrone != null || GameReferee.P.GetBulletsCount() > 0), 40));
        Assert.NotNull(Drone.currentDrone);
        Assert.False(bot.ai.drone_exist);
    }

    [Fact]
    public void TheBotDrivesUpToAFireOnTheGroundAndNotIntoIt()
    {
        GameRun.Matches(dir, 1);
        server = GameRun.LoginWith(dir, account => account["Level"] = 3);
        GameRun.StartLeagueMatch();
        // A fire of size 3 lies 5 units from the bot toward the hill; the bot asked to drive 7 units stops at its edge.
        Tank bot = GameReferee.P.GetOpponentTank();
        float x = bot.transform.position.x, inward = bot.sessionPosition == SessionPosition.Left ? 1f : -1f;
        BulletBase fire = (BulletBase)AmmoManager.GetAmmo("Fire");
        UnityEngine.Object.Instantiate(fire.makeAreaBulletPerfabWhenHit, new Vector3(x + 5f * inward, 0f, 0f), Quaternion.identity);
        GameRun.RunUntil(() => true, 1);
        bot.controller.ai.AI_MOVE_TO_X_POS(x + 7f * inward).MoveNext();
        Assert.Equal(x + 2f * inward, bot.controller.xTimePos, 2);
    }

    /// <summary>
    /// On the player's turn the target is left with 5 health and the player's heavy shell is dropped on it, as a shot
    /// from the network comes (position, rotation, power): the match ends by health and the Result loads.
    /// </summary>
    static void Finish(TankController target)
    {
        TankController me = GameReferee.P.GetOwnerTank().controller;
        Assert.True(GameRun.RunUntil(() => GameReferee.P.IsOwnerTurn() && GameManager.P.canUse, 60));
        GameRun.RunUntil(() => Mathf.Abs(target.GetTank().GetPosition().x - target.GetTank().GetXPos()) < 0.05f, 6);
        target.GetTank().health = 5f;
        me.Fire(target.GetTank().GetPosition() + Vector3.up * 3f, Quaternion.Euler(0f, 0f, -90f), 0f, "Watermelon", 0);
        Assert.True(GameRun.RunUntil(() => SceneManager.GetActiveScene().name == "Result" && Result.p.xpText.text.StartsWith("+"), 40));
    }
}
