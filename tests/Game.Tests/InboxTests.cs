using System.Linq;
using Xunit;

/// <summary>
/// Job 11: the inbox: a friend request from another player, denied; the free gift that comes when the coins run
/// low, one at a time, collected once.
/// </summary>
[Collection("Scenes")]
public class InboxTests : GameTest
{
    [Fact]
    public void AFriendRequestFromTheOtherPhoneIsDeniedInTheInbox()
    {
        // Ahead on cups, the player heads the other phone's leaderboard.
        server = GameRun.LoginWith(dir, account => account["Cup"] = 50);
        long me = GameNetwork.GetAccounId();
        other = new OtherPlayer(dir, server.Port);
        Assert.True(other.WaitFor("[menu] MainMenu", 30));
        other.Type("MainMenu.OpenMenu LeaderBoard");
        Assert.True(other.WaitFor("row(Clone)/nameText: Tanker" + me, 10));
        other.Type("row(Clone)#1/profileButton.onClick");
        Assert.True(other.WaitFor("UserInfo/userName: Tanker" + me, 10));
        other.Type("RequestFrind.onClick");
        Assert.True(GameRun.RunUntil(() => UpPanel.P.messageBadge.numberText.text == "1", 10));

        GameRun.Click("UpPanel.OpenMessages");
        Assert.Equal("Wants to be your friend!", MessageManager.p.messageScroll.content.GetComponentsInChildren<MessageUISlot>()[0].message.text);
        GameRun.Click("MessageRow(Clone)#1/rightButton.onClick");
        Assert.True(GameRun.RunUntil(() => (bool)GameRun.StoredAccount(dir, me)["Messages"].Last()["Read"], 5));
        Assert.Empty(GameRun.StoredAccount(dir, me)["Friends"]);
        Assert.Empty(GameRun.StoredAccount(dir, me + 1)["FriendRequests"]);
        Assert.False(GameNetwork.IsFriend(me + 1));
    }

    [Fact]
    public void AFreeGiftComesWhenTheCoinsRunLowAndIsCreditedOnce()
    {
        server = GameRun.LoginWith(dir, account => account["Coins"] = 600);
        Assert.Empty(GameNetwork.instance.GetMessages());

        // An upgrade of 150 coins leaves 450, under 500: the inbox gets a gift of 500 coins.
        GameRun.Click("MainMenu.SetLeague League_1");
        GameRun.Click("Light Item/upgradeBtn.onClick");
        GameRun.Click("UpgradeBuy.onClick");
        Assert.Equal(450, GameNetwork.GetOnlineCoins(false));
        Assert.Single(GameNetwork.instance.GetMessages());
        // Another spend while the gift waits uncollected brings no second one.
        GameNetwork.UseCoins(50);
        Assert.Single(GameNetwork.instance.GetMessages());

        GameRun.Click("UpPanel.OpenMessages");
        GameRun.Click("MessageRow(Clone)#1/giftIcon.onClick");
        Assert.True(GameRun.RunUntil(() => (long)GameRun.StoredAccount(dir)["Coins"] == 900, 5));
        GameRun.Click("MessageRow(Clone)#1/giftIcon.onClick");
        Assert.Equal(900, GameNetwork.GetOnlineCoins(false));
        Assert.Single(GameNetwork.instance.GetMessages());

        // Collected, the next fall under 500 brings a new gift, whose row's Collect button collects it.
        GameNetwork.UseCoins(500);
        Assert.Equal(2, GameNetwork.instance.GetMessages().Count);
        GameRun.Click("Messages.Hide");
        GameRun.Click("UpPanel.OpenMessages");
        MessageUISlot[] rows = MessageManager.p.messageScroll.content.GetComponentsInChildren<MessageUISlot>();
        int unread = System.Array.FindIndex(rows, r => r.giftIcon.gameObject.activeSelf) + 1;
        GameRun.Click("MessageRow(Clone)#" + unread + "/leftButton.onClick");
        Assert.True(GameRun.RunUntil(() => (long)GameRun.StoredAccount(dir)["Coins"] == 900, 5));
    }
}
