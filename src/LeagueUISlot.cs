using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One league in the match request list: its name and stake, and the level both players need.
/// A locked slot stays pressable so its action can say why it is locked.
/// </summary>
public class LeagueUISlot : MonoBehaviour
{
    public LeagueName leagueName = LeagueName.League_1;
    public int unlockLevel;
    public Button button;
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI coinText;
    public GameObject lockIcon;
    public CanvasGroup canvasGroup;

    public OnlineLeague GetLeague()
    {
        return GameNetwork.instance.FindOnlineLeague(leagueName);
    }

    public void RefreshInfo(Action OnClick)
    {
        OnlineLeague league = GetLeague();
        nameText.text = league.name;
        coinText.text = Utility.SeparatThousands(league.GetCoin());
        // Slots are refreshed each time the list opens, so the old action is cleared first.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() => OnClick());
    }

    public void Lock()
    {
        lockIcon.SetActive(true);
        canvasGroup.alpha = 0.5f;
    }

    public void UnLock()
    {
        lockIcon.SetActive(false);
        canvasGroup.alpha = 1;
    }
}
