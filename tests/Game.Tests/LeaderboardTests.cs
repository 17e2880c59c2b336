using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>
/// Job 10: the leaderboards, global, local, friends and league, list the server's stored accounts in its order
/// (cups, then level) with the player's own row.
/// </summary>
[Collection("Scenes")]
public class LeaderboardTests : GameTest
{
    [Fact]
    public void EachBoardListsItsPlayersInTheServersOrderWithThePlayersOwnRow()
    {
        server = GameRun.LoginWith(dir, me => { me["Nickname"] = "Me"; me["Cup"] = 150; me["Level"] = 3; me["Region"] = "DE"; me["Friends"] = new JArray(5002); },
            Player(5001, "Ace", 500, "DE"), Player(5002, "Bolt", 120, "US"), Player(5003, "Crow", 130, "DE"), Player(5004, "Dune", 150, "US"));

        Assert.Equal(new[] { "Ace", "Me", "Dune", "Crow", "Bolt" }, Board("Global"));
        Assert.Equal("2", LeaderBoardUI.instance.mySlot.rankText.text);
        Assert.Equal(new[] { "Ace", "Me", "Crow" }, Board("Local"));
        Assert.Equal(new[] { "Me", "Bolt" }, Board("Friends"));
        // 150 cups is the Silver league (100..299 cups).
        Assert.Equal(new[] { "Me", "Dune", "Crow", "Bolt" }, Board("League"));
        Assert.Equal("Silver", LeaderBoardUI.instance.leagueInfoSlot.name.text);
    }

    /// <summary>A stored account of another player: its nickname, cups (the level follows them) and region.</summary>
    static JObject Player(long id, string nickname, int cups, string region) => new JObject
    {
        ["Id"] = id, ["Token"] = "token" + id, ["Nickname"] = nickname, ["Cup"] = cups, ["Level"] = 1 + cups / 100,
        ["Region"] = region, ["Coins"] = 1000, ["Avatar"] = 101, ["Friends"] = new JArray(),
    };

    /// <summary>The tab as the player presses it; the nicknames of its rows once they are all shown (one comes every
    /// 0.05 s).</summary>
    static string[] Board(string tab)
    {
        GameRun.Click("MainMenu.OpenMenu LeaderBoard");
        GameRun.Click(tab + ".onClick");
        GameRun.RunUntil(() => false, 1.5);
        return LeaderBoardUI.instance.contetnList.GetComponentsInChildren<LeaderBoardUISlot>().Select(r => r.nameText.text).ToArray();
    }
}
