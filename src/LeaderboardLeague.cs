/*
 * League bounds read from JSON: the order plus the minimum and maximum cup counts.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

[System.Serializable]
public class LeaderboardLeague
{
    public int leagueOrder;
    public int minCup;
    public int maxCup;

    public LeaderboardLeague(JObject jo)
    {
        // Each key must be present and convertible to int, or the cast throws.
        leagueOrder = (int)jo["leagueOrder"];
        minCup = (int)jo["minCup"];
        maxCup = (int)jo["maxCup"];
    }
}
