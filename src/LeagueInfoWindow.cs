using System.Text;
using TMPro;
using UnityEngine;

/// <summary>
/// Window listing the leaderboard leagues and the cups each one spans. It sits on an object that
/// stays active, so p is set even while the window itself is closed.
/// </summary>
public class LeagueInfoWindow : MonoBehaviour
{
    public static LeagueInfoWindow p;
    public WindowsOpener window;
    public TextMeshProUGUI leaguesText;

    void Awake()
    {
        p = this;
    }

    public static void Open()
    {
        if (p == null)
        {
            return;
        }
        p.RefreshInfo();
        p.window.Open();
    }

    /// <summary>
    /// One line per league in order, for example "League 2: 100~299".
    /// </summary>
    void RefreshInfo()
    {
        if (!GameNetwork.IsLogin())
        {
            leaguesText.text = "You are offline!";
            return;
        }
        var leagues = GameNetwork.GetLeaderboardLeagues();
        leagues.Sort((x, y) => x.leagueOrder.CompareTo(y.leagueOrder));
        StringBuilder text = new StringBuilder();
        foreach (LeaderboardLeague league in leagues)
        {
            text.AppendLine("League " + league.leagueOrder + ": " + league.minCup + "~" + league.maxCup);
        }
        leaguesText.text = text.ToString();
    }
}
