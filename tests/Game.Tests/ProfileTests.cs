using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Job 9: the profile: a new nickname and an avatar bought with coins, kept by the server; another player's
/// profile (from the leaderboard) takes a friend request, which that player accepts on a second phone (a second
/// start of the game); the friend can be removed again.
/// </summary>
[Collection("Scenes")]
public class ProfileTests : GameTest
{
    [Fact]
    public void ANewNicknameAndAnAvatarBoughtWithCoinsAreKeptByTheServer()
    {
        server = GameRun.LoginWith(dir, account => { });
        Click("UpPanel.ShowProfile");
        Click("Edit.onClick");
        Click("NewNickName.set_text Alice");
        Click("SaveChange.onClick");
        Assert.True(GameRun.RunUntil(() => (string)GameRun.StoredAccount(dir)["Nickname"] == "Alice", 5));
        Assert.Equal("Alice", UpPanel.P.userName.text);

        // The list's second avatar (100) is the first on sale: it costs its price in coins and is then in use.
        Click("Edit.onClick");
        Click("AvatarItem(Clone)#2.onClick");
        int price = AvatarManager.GetAvatar(100).GetPrice();
        Assert.True(price > 0);
        Assert.Equal("Buy New Avatar", UpgradeMessageBox.p.title.text);
        Click("UpgradeBuy.onClick");
        Assert.True(GameRun.RunUntil(() => (int)GameRun.StoredAccount(dir)["Avatar"] == 100, 5));
        Assert.Equal(1000 - price, (long)GameRun.StoredAccount(dir)["Coins"]);
        Assert.Equal("True", (string)GameRun.StoredAccount(dir)["Prefs"]["avatar(100)unlock"]);
    }

    [Fact]
    public void AFriendRequestFromAProfileIsAcceptedOnTheOtherPhoneAndTheFriendRemoved()
    {
        server = GameRun.LoginWith(dir, account => { });
        other = new OtherPlayer(dir, server.Port);
        Assert.True(other.WaitFor("[menu] MainMenu", 30));
        long me = GameNetwork.GetAccounId(), friend = me + 1;

        OpenProfile("Tanker" + friend);
        Click("RequestFrind.onClick");
        other.Type("UpPanel.OpenMessages");
        Assert.True(other.WaitFor("Wants to be your friend!", 10));
        other.Type("MessageRow(Clone)#1/leftButton.onClick");
        Assert.True(GameRun.RunUntil(() => GameNetwork.IsFriend(friend), 10));
        Assert.Contains(friend, GameRun.StoredAccount(dir, me)["Friends"].Values<long>());
        Assert.Contains(me, GameRun.StoredAccount(dir, friend)["Friends"].Values<long>());

        // Opened again, the profile shows the friend's Unfriend button.
        Click("Profile.Hide");
        OpenProfile("Tanker" + friend);
        Click("UnFriend.onClick");
        Assert.True(GameRun.RunUntil(() => !GameRun.StoredAccount(dir, friend)["Friends"].Values<long>().Contains(me), 5));
        Assert.Empty(GameRun.StoredAccount(dir, me)["Friends"]);
    }

    /// <summary>The player's way to another profile: the leaderboard's row of that nickname, its profile button.</summary>
    public static void OpenProfile(string nickname)
    {
        Click("MainMenu.OpenMenu LeaderBoard");
        Assert.True(GameRun.RunUntil(() => UnityEngine.Object.FindObjectsOfType<LeaderBoardUISlot>().Any(r => r.nameText.text == nickname), 5));
        LeaderBoardUISlot[] rows = LeaderBoardUI.instance.contetnList.GetComponentsInChildren<LeaderBoardUISlot>();
        int row = Array.FindIndex(rows, r => r.nameText.text == nickname) + 1;
        Click("row(Clone)#" + row + "/profileButton.onClick");
        Assert.True(GameRun.RunUntil(() => ProfileUI.p.userInfo.userName.text == nickname, 5));
    }

    public static void Click(string line)
    {
        Program.Click(line);
        GameRun.RunUntil(() => false, 0.5);
    }
}
