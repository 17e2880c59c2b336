using System;
using System.Collections.Generic;

/// <summary>
/// The missions and the game events that advance them. Load runs at each login, after the online
/// prefs have arrived, so events before the first login are not counted. A mission that completes
/// shows a notification; its gifts wait for the player to collect them in the mission window.
/// </summary>
public static class MissionManager
{
    static List<MissionItem> missions = new List<MissionItem>();
    static bool loaded;

    /// <summary>
    /// The mission table: id, event, how it counts, target, texts and gifts. Achievement gifts name
    /// ids of ShareResource.achivments.
    /// </summary>
    static List<MissionItem> MakeMissions()
    {
        return new List<MissionItem>
        {
            new MissionItem("login_7", "Login", MissionItem.CountType.Distinct, 7, "Loyal Tanker", "Log in on 7 different days", new Gift(GiftType.Coin, "500")),
            new MissionItem("level_5", "LevelUp", MissionItem.CountType.Reach, 5, "Rookie", "Reach level 5", new Gift(GiftType.Gem, "5")),
            new MissionItem("level_10", "LevelUp", MissionItem.CountType.Reach, 10, "Veteran", "Reach level 10", new Gift(GiftType.Gem, "10"), new Gift(GiftType.Achievement, "1")),
            new MissionItem("league_3", "League", MissionItem.CountType.Reach, 3, "Climber", "Reach the third league", new Gift(GiftType.Coin, "1000")),
            new MissionItem("league_6", "League", MissionItem.CountType.Reach, 6, "Champion", "Reach the sixth league", new Gift(GiftType.Gem, "20"), new Gift(GiftType.Achievement, "2")),
            new MissionItem("request_3", "RequestMatch", MissionItem.CountType.Distinct, 3, "Challenger", "Play requested matches with 3 different players", new Gift(GiftType.Coin, "500")),
            new MissionItem("win_1", "Win", MissionItem.CountType.Add, 1, "First Blood", "Win a match", new Gift(GiftType.Coin, "200")),
            new MissionItem("win_10", "Win", MissionItem.CountType.Add, 10, "Winner", "Win 10 matches", new Gift(GiftType.Coin, "1000")),
            new MissionItem("win_50", "Win", MissionItem.CountType.Add, 50, "Conqueror", "Win 50 matches", new Gift(GiftType.Gem, "20"), new Gift(GiftType.Achievement, "3")),
            new MissionItem("win_full", "WinFull", MissionItem.CountType.Add, 1, "Untouched", "Win a match without losing coins", new Gift(GiftType.Gem, "5")),
            new MissionItem("win_fast", "WinLessTowTurn", MissionItem.CountType.Add, 1, "Blitz", "Win a match in two turns or less", new Gift(GiftType.Gem, "5")),
            new MissionItem("win_4", "4win", MissionItem.CountType.Add, 1, "4 Victories", "Win 4 rounds of one match", new Gift(GiftType.Coin, "500")),
            new MissionItem("win_7", "7win", MissionItem.CountType.Add, 1, "7 Victories", "Win 7 rounds of one match", new Gift(GiftType.Gem, "10"), new Gift(GiftType.Achievement, "4")),
            new MissionItem("turn_100", "Turn", MissionItem.CountType.Add, 100, "Patience", "Play 100 turns", new Gift(GiftType.Coin, "300")),
            new MissionItem("move_100", "Move", MissionItem.CountType.Add, 100, "Driver", "Drive your tank 100 meters", new Gift(GiftType.Coin, "300")),
            new MissionItem("powerup_10", "PowerUp", MissionItem.CountType.Add, 10, "Power Play", "Use 10 power-ups", new Gift(GiftType.Coin, "500")),
            new MissionItem("balloon_5", "Balloon", MissionItem.CountType.Add, 5, "Balloon Hunter", "Shoot 5 balloons", new Gift(GiftType.Coin, "300")),
            new MissionItem("chest_10", "ChestCoin", MissionItem.CountType.Add, 10, "Treasure Hunter", "Shoot 10 coin chests", new Gift(GiftType.Coin, "500")),
            new MissionItem("shot_50", "Shot", MissionItem.CountType.Add, 50, "Gunner", "Hit your opponent 50 times", new Gift(GiftType.Coin, "500")),
            new MissionItem("shot_mount_10", "ShotFromMount", MissionItem.CountType.Add, 10, "Low Road", "Hit your opponent 10 times with a shot under the hilltop", new Gift(GiftType.Coin, "500")),
            new MissionItem("shot_ship_5", "ShotViaShip", MissionItem.CountType.Add, 5, "Air Mail", "Hit your opponent 5 times with the helicopter's gift shot", new Gift(GiftType.Coin, "500")),
            new MissionItem("perfect_10", "PerfectShot", MissionItem.CountType.Add, 10, "Sharpshooter", "Make 10 perfect shots", new Gift(GiftType.Gem, "5")),
            new MissionItem("perfect_mount_3", "PerfectShotFromMount", MissionItem.CountType.Add, 3, "Mountain Sniper", "Make 3 perfect shots far under the hilltop", new Gift(GiftType.Gem, "10"), new Gift(GiftType.Achievement, "5")),
            new MissionItem("perfect_ship_1", "PerfectShotViaShip", MissionItem.CountType.Add, 1, "Special Delivery", "Make a perfect shot with the helicopter's gift shot", new Gift(GiftType.Gem, "5")),
        };
    }

    public static void Load()
    {
        missions = MakeMissions();
        foreach (MissionItem mission in missions)
        {
            mission.Load();
        }
        loaded = true;
    }

    /// <summary>
    /// A copy, so the caller may sort it.
    /// </summary>
    public static List<MissionItem> GetMissions()
    {
        return new List<MissionItem>(missions);
    }

    /// <summary>
    /// Counts the login day, so several logins on one day count once.
    /// </summary>
    public static void OnLogin(DateTime loginDateTime)
    {
        Count("Login", 1, loginDateTime.ToString("yyyyMMdd"));
    }

    public static void OnLevelUp()
    {
        Count("LevelUp", GameNetwork.GetLevel());
    }

    public static void OnChangeLeague(int leagueId)
    {
        Count("League", leagueId);
    }

    public static void OnDifferentRequestMatch(long accountId)
    {
        Count("RequestMatch", 1, accountId.ToString());
    }

    public static void OnUsePowerUp()
    {
        Count("PowerUp", 1);
    }

    /// <summary>
    /// coinsRatio is the winner's coins over the stake; 1 or more means no coins were lost. An
    /// offline match has no stake, which gives no finite ratio.
    /// </summary>
    public static void OnWin(float coinsRatio)
    {
        Count("Win", 1);
        if (!float.IsNaN(coinsRatio) && !float.IsInfinity(coinsRatio) && coinsRatio >= 1)
        {
            Count("WinFull", 1);
        }
    }

    public static void OnWinLessTowTurn()
    {
        Count("WinLessTowTurn", 1);
    }

    public static void OnChangeTurn()
    {
        Count("Turn", 1);
    }

    public static void OnMoveTank(float distance)
    {
        Count("Move", distance);
    }

    public static void OnBeatBalloon()
    {
        Count("Balloon", 1);
    }

    public static void OnBeatChestCoin()
    {
        Count("ChestCoin", 1);
    }

    public static void OnShotOppoent()
    {
        Count("Shot", 1);
    }

    public static void OnShotOppoentFromMount()
    {
        Count("ShotFromMount", 1);
    }

    public static void OnShotOppoentViaShip()
    {
        Count("ShotViaShip", 1);
    }

    public static void OnPerfectShotOpponent()
    {
        Count("PerfectShot", 1);
    }

    public static void OnPerfectShotOpponentFromMount()
    {
        Count("PerfectShotFromMount", 1);
    }

    public static void OnPerfectShotOpponentViaShip()
    {
        Count("PerfectShotViaShip", 1);
    }

    /// <summary>
    /// Events named by the scene code, such as "4win" and "7win" from the result screen.
    /// </summary>
    public static void OnCustomEvent(string eventName)
    {
        Count(eventName, 1);
    }

    static void Count(string eventName, float value, string distinctValue = null)
    {
        if (!loaded)
        {
            return;
        }
        foreach (MissionItem mission in missions)
        {
            if (mission.eventName == eventName && mission.Count(value, distinctValue))
            {
                OnComplete(mission);
            }
        }
    }

    /// <summary>
    /// Missions with an achievement show it; the others show their title.
    /// </summary>
    static void OnComplete(MissionItem mission)
    {
        NotificationMessage message = new NotificationMessage(mission);
        if (message.type != NotificationMessage.MessageType.Archivment)
        {
            message = new NotificationMessage(mission.title_en, "Mission Completed!");
        }
        MessageBox.Show_Notification(message, 3f);
        if (LeagueMenu.p != null)
        {
            LeagueMenu.p.RefreshBadges();
        }
    }
}
