using UnityEngine;

/// <summary>
/// The league selection menu. Its badge counts the missions whose gifts are ready to collect.
/// </summary>
public class LeagueMenu : MonoBehaviour
{
    public static LeagueMenu p;
    public BadgeUI missionBadge;

    void Awake()
    {
        p = this;
    }

    void OnEnable()
    {
        RefreshBadges();
    }

    public void RefreshBadges()
    {
        int readyCount = MissionManager.GetMissions().FindAll(x => x.IsCompleted() && !x.IsCollectedGifts()).Count;
        missionBadge.SetInfo(readyCount);
    }
}
