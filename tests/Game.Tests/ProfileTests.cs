using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Job 9: the profile: the player's own tank and achievements, a new nickname and an avatar bought with coins, kept
/// by the server; another player's profile (from the leaderboard) takes a friend request, which that player accepts
/// on a second phone (a second start of the game); the friend can be removed again.
/// </summary>
[Collection("Scenes")]
public class ProfileTests : GameTest
{
    [Fact]
    public void ANewNicknameAndAnAvatarBoughtWithCoinsAreKeptByTheServer()
    {
        server = GameRun.LoginWith(dir, account => account["Achievements"] = new Newtonsoft.Json.Linq.JArray(1));
        // The player's tank preview shows the saved tank: a new account's first tank, not pimped.
        UIProfileTankManager.p.ShowMyTank();
        Assert.Equal(0, UIProfileTankManager.p.GetComponentInChildren<TankProperties>().tankUpgrade.currentUpgrade);

        // An achievement whose definition has no UI prefab keeps its gray slot; the rest of the profile fills.
        ShareResource.GetAchivmentWithId(1).ui_perfab = null;
        GameRun.Click("UpPanel.ShowProfile");
        Assert.True(GameRun.RunUntil(() => !ProfileUI.p.LoadScreen.activeSelf, 5));
        GameRun.Click("Edit.onClick");
        GameRun.Click("NewNickName.set_text Alice");
        GameRun.Click("SaveChange.onClick");
        Assert.True(GameRun.RunUntil(() => (string)GameRun.StoredAccount(dir)["Nickname"] == "Alice", 5));
        Assert.Equal("Alice", UpPanel.P.userName.text);

        // The list's second avatar (100) is the first on sale: it costs its price in coins and is then in use.
        GameRun.Click("Edit.onClick");
        GameRun.Click("AvatarItem(Clone)#2.onClick");
        int price = AvatarManager.GetAvatar(100).GetPrice();
        Assert.True(price > 0);
        Assert.Equal("Buy New Avatar", UpgradeMessageBox.p.title.text);
        GameRun.Click("UpgradeBuy.onClick");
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

        GameRun.OpenProfile("Tanker" + friend);
        GameRun.Click("RequestFrind.onClick");
        other.Type("UpPanel.OpenMessages");
        Assert.True(other.WaitFor("Wants to be your friend!", 10));
        other.Type("MessageRow(Clone)#1/leftButton.onClick");
        Assert.True(GameRun.RunUntil(() => GameNetwork.IsFriend(friend), 10));
        Assert.Contains(friend, GameRun.StoredAccount(dir, me)["Friends"].Values<long>());
        Assert.Contains(me, GameRun.StoredAccount(dir, friend)["Friends"].Values<long>());

        // Opened again, the profile shows the friend's Unfriend button; an opponent's in a match does not.
        GameRun.Click("Profile.Hide");
        GameRun.OpenProfile("Tanker" + friend);
        Assert.True(ProfileUI.p.elements.GetElement("UnFriend").activeSelf);
        ProfileUI.p.ShowUserProfile(new MatchPlayer("Opponent") { id = friend + 1 });
        Assert.False(ProfileUI.p.elements.GetElement("UnFriend").activeSelf);
        ProfileUI.p.ShowUserProfile(friend);
        Assert.True(GameRun.RunUntil(() => !ProfileUI.p.LoadScreen.activeSelf, 5));
        GameRun.Click("UnFriend.onClick");
        Assert.True(GameRun.RunUntil(() => !GameRun.StoredAccount(dir, friend)["Friends"].Values<long>().Contains(me), 5));
        Assert.Empty(GameRun.StoredAccount(dir, me)["Friends"]);
    }
}
