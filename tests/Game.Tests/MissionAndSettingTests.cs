using Xunit;

/// <summary>
/// Jobs 12 and 14: a mission reached as the player plays is collected once, and a match's turns count toward
/// theirs; the settings' music and sound switches are kept across launches (each under its own key), and the
/// Google link fails here; the master volume fades to its target.
/// </summary>
[Collection("Scenes")]
public class MissionAndSettingTests : GameTest
{
    [Fact]
    public void AReachedMissionIsCollectedOnceAndAMatchsTurnsCountTowardTheirs()
    {
        server = GameRun.LoginWith(dir, account => { account["Cup"] = 300; account["Level"] = 3; });

        // The league board finds the player in the third league (Gold, 300 cups): "Climber" pays 1,000 coins, once.
        GameRun.Click("MainMenu.OpenMenu LeaderBoard");
        GameRun.Click("League.onClick");
        MissionItem climber = MissionManager.GetMissions().Find(m => m.id == "league_3");
        Assert.True(GameRun.RunUntil(() => climber.IsCompleted(), 5));
        GameRun.Click("MainMenu.GoToMainManu");
        GameRun.Click("MissionsButton.onClick");
        GameRun.RunUntil(() => false, 0.5);
        Assert.Equal("Climber", MissionAndPrizeUI.P.missionScrollList.content.GetComponentsInChildren<MissionSlotUI>()[0].title.text);
        GameRun.Click("MissionRow(Clone)#1/collectButton.onClick");
        Assert.True(GameRun.RunUntil(() => (long)GameRun.StoredAccount(dir)["Coins"] == 2000, 5));
        Assert.True(climber.IsCollectedGifts());
        GameRun.Click("MissionRow(Clone)#1/collectButton.onClick");
        Assert.Equal(2000, GameNetwork.GetOnlineCoins(true));

        // An offline match from the menu: a shot ends the turn, which "Patience" (100 turns) counts.
        GameRun.Click("MainMenu.PlayOffline");
        Assert.True(GameRun.RunUntil(() => GameReferee.P != null && GameReferee.P.GameRefereeIsStarted() && GameManager.P.canUse, 20));
        SessionPosition turn = GameReferee.P.turn;
        GameRun.Click("FireButton.onClick");
        Assert.True(GameRun.RunUntil(() => GameReferee.P.turn != turn, 20));
        Assert.Equal("1/100", MissionManager.GetMissions().Find(m => m.id == "turn_100").progressString);
        Assert.True(GameRun.RunUntil(() => (string)GameRun.StoredAccount(dir)["Prefs"]["Mission_turn_100"] == "1", 5));
    }

    [Fact]
    public void TheMusicAndSoundSwitchesAreKeptAcrossLaunchesAndTheGoogleLinkFailsHere()
    {
        server = GameRun.LoginWith(dir, account => { });
        Assert.True(ShareResource.musicActive && ShareResource.aduioFxActive);
        GameRun.Click("SettingsButton.onClick");
        GameRun.Click("audioFxButton.onClick");
        GameRun.Click("audioFxButton.onClick");
        GameRun.Click("musicButton.onClick");
        Assert.False(ShareResource.musicActive);
        Assert.True(ShareResource.aduioFxActive);

        GameRun.Click("googleButton.onClick");
        Assert.True(GameRun.RunUntil(() => System.Array.Exists(UnityEngine.Object.FindObjectsOfType<ShortMessageUISlot>(),
            m => m.messageTxt.text.Contains("Authentication failed")), 5));
        Assert.False((bool)GameRun.StoredAccount(dir)["GoogleExists"]);

        GameRun.StopGame();
        GameRun.Launch(dir, server.Port);
        Assert.True(GameRun.RunUntil(GameRun.InMainMenu, 20));
        Assert.False(ShareResource.musicActive);
        Assert.True(ShareResource.aduioFxActive);
    }

    [Fact]
    public void TheMasterVolumeFadesAllTheWayToItsTarget()
    {
        GameRun.Launch(dir, GameRun.FreePort());
        AudioManager.FadeMasterVolume(0f, 0.5f);
        Assert.True(GameRun.RunUntil(() => AudioManager.GetMasterVolume() == 0f, 3));
        AudioManager.SetMasterVolume(1f);
    }
}
