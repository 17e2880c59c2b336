/*
 * Lists missions in a scroll view, built from a hidden template slot. Opening the window schedules
 * Load 0.1 s later. Load clears the existing slots and builds one per mission from MissionManager,
 * with missions that are completed but not yet collected sorted to the top. Closing the window
 * refreshes league badges when LeagueMenu.p is set and scrolls back to the top.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MissionAndPrizeUI : MonoBehaviour {

    public static MissionAndPrizeUI P;

    public MissionSlotUI refSlot;

    public ScrollRect missionScrollList;
    RectTransform contetnList;

    WindowsOpener windowOpener;

    public float rowHeight = 200;

    private void Awake()
    {
        P = this;
    }
    void Start () {

        contetnList = missionScrollList.content;
        refSlot.gameObject.SetActive(false);
    }

    public void OnWindowOpen()
    {
        Invoke("Load", 0.1f);
    }

    public void Load()
    {
        refSlot.gameObject.SetActive(false);
        FillList();
    }

    public void FillList()
    {
        ClearList();

        int count = 0;


        List<MissionItem> missions = MissionManager.GetMissions();

        missions.Sort((MissionItem x, MissionItem y) =>
        {

            int yReady = y.IsCompleted() && !y.IsCollectedGifts()? 1 : 0;

            int xReady = x.IsCompleted() && !x.IsCollectedGifts() ? 1 : 0;

            // Comparing y's flag with x's puts ready missions (1) before the rest (0). List.Sort
            // is not stable, so the order inside each group is not preserved.
            return yReady.CompareTo(xReady);
        });


        foreach (MissionItem mission in missions)
        {
            MissionSlotUI missionSlot = GameObject.Instantiate(refSlot);

            missionSlot.SetInfo(mission);

            missionSlot.transform.SetParent(contetnList.transform);
            missionSlot.gameObject.SetActive(true);
            var rect = missionSlot.GetComponent<RectTransform>();
            rect.localScale = Vector3.one;

            count++;
        }
    }

    public void ClearList()
    {

        // The inactive template is not returned, because GetComponentsInChildren skips inactive
        // objects by default. So only built slots are destroyed.
        MissionSlotUI[] missionSlotList = missionScrollList.content.GetComponentsInChildren<MissionSlotUI>();
        foreach (MissionSlotUI missionSlot in missionSlotList)
        {
            Destroy(missionSlot.gameObject);

        }
    }

    public void OnWindowClose()
    {
        if(LeagueMenu.p != null)
        LeagueMenu.p.RefreshBadges();
        missionScrollList.verticalNormalizedPosition = 1;
    }
    
}
