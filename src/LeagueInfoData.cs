using System;

/// <summary>
/// The player's leaderboard league, from a league leaderboard answer: leagueOrder (from 1), name,
/// remainTime (seconds until the league ends) and, when it has one, achivment (an achievement id).
/// The cup range is the login data's leaderboard league of that order.
/// </summary>
public class LeagueInfoData
{
    public int id;
    public string name;
    public MinMaxInt cupRange;
    public UIAchivment achivment;

    double remainSeconds;
    double receivedTimer;

    public LeagueInfoData(DataFrame frame)
    {
        id = frame.GetInt("leagueOrder");
        name = frame.GetString("name");
        remainSeconds = frame.GetLong("remainTime");
        receivedTimer = GameNetwork.timer;

        LeaderboardLeague league = GameNetwork.GetLeaderboardLeague(id);
        if (league != null)
        {
            cupRange = new MinMaxInt(league.minCup, league.maxCup);
        }

        if (frame.HasValue("achivment"))
        {
            AchivmentDataClass data = ShareResource.GetAchivmentWithId(frame.GetInt("achivment"));
            if (data != null && data.ui_perfab != null)
            {
                achivment = data.GetUIAchivmnet();
            }
        }
    }

    /// <summary>
    /// Counts down on GameNetwork.timer from the moment the answer arrived, and stops at zero.
    /// </summary>
    public TimeSpan remainTime
    {
        get
        {
            double seconds = remainSeconds - (GameNetwork.timer - receivedTimer);
            return TimeSpan.FromSeconds(Math.Max(0, seconds));
        }
    }
}
