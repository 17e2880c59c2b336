using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Job 13: challenging another player from the profile: the other phone rejects (the answer reaches the inbox),
/// then accepts; both fit their tanks in the garage and meet in one match.
/// </summary>
[Collection("Scenes")]
public class ChallengeFriendTests : GameTest
{
    [Fact]
    public void ARejectedChallengeIsAnsweredInTheInboxAndAnAcceptedOneBringsBothToOneMatch()
    {
        TwoPlayersPastTraining();
        string me = GameNetwork.instance.GetNickname(), friend = "Tanker" + (GameNetwork.GetAccounId() - 1);

        Challenge(friend);
        other.Type("cancelBtn.onClick");
        Assert.True(GameRun.RunUntil(() => GameNetwork.instance.GetMessages().Exists(m => m.message == friend + " rejected your request ."), 10));

        Challenge(friend);
        other.Type("okBtn.onClick");
        Assert.True(other.WaitFor("[menu] Upgrade", 10));
        Assert.True(GameRun.RunUntil(() => System.Array.Exists(UnityEngine.Object.FindObjectsOfType<NotificationUISlot>(), n => n.desc.text.Contains("is Ready to Battle")), 10));
        GameRun.Click("okBtn.onClick");
        Assert.Equal("Upgrade", MainMenu.p.currentMenu.menuName);
        foreach (string line in new[] { "Upgrade.AutoLoad", "PlayMatch.onClick" })
        {
            other.Type(line);
            GameRun.Click(line);
        }
        Assert.True(GameRun.RunUntil(() => SceneManager.GetActiveScene().name == "level_OldDesert", 30));
        Assert.Equal(friend, Match.GetOpponentPlayer().playerName);
        Assert.True(other.WaitFor("PlayerRight/Name: " + me, 30) || other.WaitFor("PlayerLeft/Name: " + me, 1));
    }

    /// <summary>The friend's profile, its RequestMatch button and the first league; the other phone is asked.</summary>
    void Challenge(string friend)
    {
        GameRun.OpenProfile(friend);
        GameRun.Click("RequestMatch.onClick");
        GameRun.Click("Request_League_1.onClick");
        Assert.True(other.WaitFor("Invites You to Battle", 10));
    }
}
