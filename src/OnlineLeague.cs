/*
 * Serializable league settings. The coin amount is held in a private SInt and is reached only
 * through GetCoin and SetCoin.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

[System.Serializable]
public class OnlineLeague
{
    public int index;
    public string name;

    public float xpWeight;

    public int bonusCup;
    public int bonusXp;
    public float botDifficultyGain;

    public LeagueType type = LeagueType.Normal;

    private SInt coin = new SInt();

    /// <summary>
    /// Writes through SInt, which stores the text form of the number rather than the raw int.
    /// </summary>
    public OnlineLeague(int coins)
    {
        this.coin.value = coins;
    }

    public OnlineLeague()
    {
    }

    public int GetCoin()
    {
        return coin.value;
    }

    public void SetCoin(int coin)
    {
        this.coin.value = coin;
    }
}
