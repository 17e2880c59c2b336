using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One mission: the event that advances it, how that event counts, the target and the gifts.
/// Progress and the collected flag live in the online prefs ("Mission_id", "Mission_id_collected"),
/// so they follow the account across launches.
/// </summary>
public class MissionItem
{
    public enum CountType
    {
        // Each event adds its amount.
        Add,
        // The event hands the value reached, such as the level; the best one is kept.
        Reach,
        // Each different value counts once, such as a login day or an opponent.
        Distinct,
    }

    public string id;
    public string eventName;
    public CountType countType;
    public int target;
    public string title_en;
    public string description_en;
    public List<Gift> gifts;

    int progress;
    // Fractions of Add events (tank movement) wait here until they make a whole unit.
    float pending;

    public MissionItem(string id, string eventName, CountType countType, int target, string title_en, string description_en, params Gift[] gifts)
    {
        this.id = id;
        this.eventName = eventName;
        this.countType = countType;
        this.target = target;
        this.title_en = title_en;
        this.description_en = description_en;
        this.gifts = new List<Gift>(gifts);
    }

    public bool showProgress
    {
        get { return target > 1; }
    }

    public float progress01
    {
        get { return Mathf.Clamp01((float)progress / target); }
    }

    /// <summary>
    /// For example "3/10".
    /// </summary>
    public string progressString
    {
        get { return Mathf.Min(progress, target) + "/" + target; }
    }

    public bool IsCompleted()
    {
        return progress >= target;
    }

    public bool IsCollectedGifts()
    {
        return GameNetwork.GetOnlinePrefsBoolean("Mission_" + id + "_collected", false);
    }

    /// <summary>
    /// Gives every gift once; false when the mission is not done or its gifts were already taken.
    /// </summary>
    public bool CollectGifts()
    {
        if (!IsCompleted() || IsCollectedGifts())
        {
            return false;
        }
        GameNetwork.SetOnlinePrefsBool("Mission_" + id + "_collected", true);
        foreach (Gift gift in gifts)
        {
            gift.Collect(AnalyticsManager.ItemIds.Mission);
        }
        return true;
    }

    public void Load()
    {
        progress = GameNetwork.GetOnlinePrefsInteger("Mission_" + id, 0);
        pending = 0;
    }

    /// <summary>
    /// Returns true when this event completed the mission.
    /// </summary>
    public bool Count(float value, string distinctValue)
    {
        if (IsCompleted())
        {
            return false;
        }
        switch (countType)
        {
            case CountType.Add:
                pending += value;
                int whole = Mathf.FloorToInt(pending);
                if (whole > 0)
                {
                    pending -= whole;
                    SetProgress(progress + whole);
                }
                break;

            case CountType.Reach:
                if (value > progress)
                {
                    SetProgress(Mathf.FloorToInt(value));
                }
                break;

            case CountType.Distinct:
                string key = "Mission_" + id + "_values";
                List<string> values = new List<string>(GameNetwork.GetOnlinePrefsString(key, string.Empty).Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries));
                if (!values.Contains(distinctValue))
                {
                    values.Add(distinctValue);
                    GameNetwork.SetOnlinePrefsString(key, string.Join(",", values.ToArray()));
                    SetProgress(values.Count);
                }
                break;
        }
        return IsCompleted();
    }

    void SetProgress(int value)
    {
        progress = Mathf.Min(value, target);
        GameNetwork.SetOnlinePrefsInteger("Mission_" + id, progress);
    }
}
