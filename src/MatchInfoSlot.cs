using TMPro;
using UnityEngine;

/// <summary>
/// Shows the league of the coming or finished match: its name, the stake each player puts in and
/// the prize, which is both stakes. A league picked in the menu is not in the match until it
/// starts, so in League mode the picked one is shown.
/// </summary>
public class MatchInfoSlot : MonoBehaviour
{
    public TextMeshProUGUI leagueName;
    public TextMeshProUGUI entryCoins;
    public TextMeshProUGUI prizeCoins;

    public void Show()
    {
        gameObject.SetActive(true);
        RefreshInfo();
    }

    public void RefreshInfo()
    {
        OnlineLeague league = Match.GetLeague();
        if (GameStaticData.data.onlineMode == GameOnlineMode.League && GameStaticData.data.selectedLeague != null)
        {
            league = GameStaticData.data.selectedLeague;
        }
        if (league == null)
        {
            gameObject.SetActive(false);
            return;
        }
        leagueName.text = league.name;
        entryCoins.text = Utility.SeparatThousands(league.GetCoin());
        prizeCoins.text = Utility.SeparatThousands((long)league.GetCoin() * 2);
    }
}
