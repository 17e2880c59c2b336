/*
 * Serializable cell for one challenge entry, linked to a master Challenge. Its completion flag
 * lives in GameNetwork's online prefs rather than in a field.
 */
using UnityEngine;

[System.Serializable]
public class ChallengeCellData
{
    public int id;

    public bool show;

    public int graphicId;

    public Gift gift;

    [HideInInspector]
    public Challenge masterChallenge;

    public LeagueName legauename = LeagueName.League_1;

    public ChallengeCellData(Challenge master)
    {
        this.masterChallenge = master;
    }

    /// <summary>
    /// Builds a bare master Challenge that holds only the name, which is enough to form the
    /// completion key.
    /// </summary>
    public ChallengeCellData(string challengeName)
    {
        this.masterChallenge = new Challenge();

        this.masterChallenge.name = challengeName;
    }

    public bool isCompleted
    {
        get
        {
            // The key joins the name, the id and a suffix with underscores: Daily and 3 give
            // Daily_3_isCompleted. Set id before use; a key that was never stored reads false.
            return GameNetwork.GetOnlinePrefsBoolean(masterChallenge.name + "_" + id + "_isCompleted", false);
        }
        set
        {
            GameNetwork.SetOnlinePrefsBool(masterChallenge.name + "_" + id + "_isCompleted", value);
        }
    }
}
