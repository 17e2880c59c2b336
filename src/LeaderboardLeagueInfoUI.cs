/*
 * Shows one league's name, cup range, achievement icon and remaining time. SetInfo fills every
 * field, and Update refreshes the countdown text about once a second from leagueInfo.remainTime.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardLeagueInfoUI : MonoBehaviour
{
    public TextMeshProUGUI name;
    public TextMeshProUGUI endTime;
    public Image icon;
    public TextMeshProUGUI cup;
    public LeagueInfoData leagueInfo;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void SetInfo(LeagueInfoData info)
    {
        leagueInfo = info;
        name.text = info.name;
        // A range of min 100 and max 200 displays as "100~200".
        cup.text = leagueInfo.cupRange.min +"~" + leagueInfo.cupRange.max;
        // Only active UIAchivment children are removed before the new achievement is drawn on the
        // icon rect.
        var achivments = icon.GetComponentsInChildren<UIAchivment>(false);
        foreach (var item in achivments)
        {
            Destroy(item.gameObject);
        }
        if(leagueInfo.achivment != null)
        {
            leagueInfo.achivment.ShowOnRect(icon.rectTransform);
            // The plain icon image is hidden when an achievement is drawn. With no achievement,
            // its enabled state stays as before.
            icon.enabled = false;
        }
        RefreshTime();
    }
        float secondsSinceRefresh;
    // Update is called once per frame
    void Update()
    {
        // The refresh fires once the total exceeds one second, and the counter then restarts from
        // zero.
        secondsSinceRefresh += Time.deltaTime;
        if (secondsSinceRefresh > 1)
        {
            UpdatePerSecond();
            secondsSinceRefresh = 0;
        }
    }

    void UpdatePerSecond()
    {
        RefreshTime();
    }

    public void RefreshTime()
    {
        var timeSpan = leagueInfo.remainTime;
        // A remaining time of 1 day, 2:03:04 displays as "Ends in: 1d 2h 3m 4s".
        endTime.text ="Ends in: "+
            timeSpan.Days + "d "+
            timeSpan.Hours + "h "+
            timeSpan.Minutes + "m "+
            timeSpan.Seconds + "s";
    }

    public void ShowLeagueInfoWindow()
    {
        LeagueInfoWindow.Open();
    }
}
