/*
 * Shows a tabbed leaderboard that fetches one list from the server for the chosen tab and fills a
 * scroll list with copies of a row template. OnEnable or a tab press calls RefreshLeaderBoard,
 * which highlights the tab, resets the panel and, when logged in, starts GetLeaderBoard. That
 * coroutine polls the request each frame, then hands the response to OnComleteRefresh, which
 * clears old rows and adds new ones one at a time. A separate pinned slot for the player follows
 * the player's own row through SetMySlotPosition, both on load and on scroll.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using System;

public class LeaderBoardUI : MonoBehaviour
{
    /// <summary>
    /// Converted to and from int by RefreshLeaderBoard(int), and tab Image names are matched to
    /// these names ignoring case. Clan has no request of its own, so it falls to the global
    /// request.
    /// </summary>
    public enum ListType
    {
        Global=0,
        Local,
        Clan,
        Friends,
        League,
    }

    /// <summary>
    /// Set in OnEnable and cleared in OnDisable, so the static RefreshLeaderBoard needs an enabled
    /// panel.
    /// </summary>
    public static LeaderBoardUI instance;

    /// <summary>
    /// Inactive template that is cloned once per list entry.
    /// </summary>
    public LeaderBoardUISlot UISlotRef;
    public LeaderboardLeagueInfoUI leagueInfoSlot;

    public Transform listParetn;

    public Image localRegionFlag;

    public RectTransform contetnList;
    /// <summary>
    /// One shared separator row, shown when two listed ranks are not consecutive.
    /// </summary>
    public RectTransform sepratorSlot;
    public LeaderBoardUISlot mySlot;

    public ListType defualtList;
    public Color selectTabColor;
    public Color unSelectTabColor;

    public ButtonLable messagePanel;
    public List<Image> tabs;

    void OnEnable()
    {
        UISlotRef.gameObject.SetActive(false);
        // Looked up by child name before RefreshLeaderBoard runs, because that method uses
        // loading.
        loading = Utility.FindDeepChilld(transform, "Loading").gameObject;

        mySlot.Hide();
        loading.SetActive(true);
        RefreshLeaderBoard((int)defualtList);
        instance=this;
    }
    void OnDisable()
    {
        instance=null;
    }
    void Start()
    {

    }
    void OnDestroy()
    {
        if(leaderboardCoroutine != null)
        {
            StopCoroutine(leaderboardCoroutine);
        }
    }
    /// <summary>
    /// Reloads whichever tab is currently selected.
    /// </summary>
    public static void RefreshLeaderBoard()
    {
        instance.RefreshLeaderBoard((int)instance.listType);
    }
    ListType listType;
    public  void RefreshLeaderBoard(int type)
    {
        localRegionFlag.sprite=FlagResurces.CodeToSprite(GameNetwork.GetCountryCode());
        listType=(ListType)type;
        Debug.Log("leaderboard refreshed : "+listType.ToString());
        DeSelectAllTabs();
        // tabs[0] is the fallback when no tab name matches. If several names match, the last one
        // wins.
        Image selectedTab = tabs[0];
        foreach(var t in tabs)
        {
            if(t.name.ToLower() ==listType.ToString().ToLower())
            {
                selectedTab = t;
            }
        }
        ChangeTabColor(selectedTab,selectTabColor);
        selectedTab.rectTransform.localScale=Vector3.one*0.95f;

        loading.SetActive(true);
        messagePanel.gameObject.SetActive(false);
        leagueInfoSlot.gameObject.SetActive(false);
        mySlot.Hide();
        // Stops any earlier fetch or row-building coroutine, so rows from a previous tab are not
        // added to the new list.
        StopAllCoroutines();
        if (GameNetwork.IsLogin())
        {
            if (leaderboardCoroutine != null)
            {
                StopCoroutine(leaderboardCoroutine);

            }
            leaderboardCoroutine = StartCoroutine(GetLeaderBoard(listType));
        }
        else
        {
            loading.SetActive(false);
            messagePanel.SetLable("You are offline!");
            messagePanel.gameObject.SetActive(true);

        }
    }
    IEnumerator GetLeaderBoard(ListType listType)
    {
        MakeRequest req;
        switch(listType)
        {
            case ListType.League:
            req = new MakeRequest("GetLeagueLeaderboard");
                break;
            case ListType.Global:
                req = new MakeRequest("GetGlobalLeaderboard");
                break;
            case ListType.Local:
                req = new MakeRequest("GetLocalLeaderboard");
                
                break;
            case ListType.Friends:
                req = new MakeRequest("GetFriendsLeaderboard");
                break;
            default:
                req = new MakeRequest("GetGlobalLeaderboard");
                break;
        }

        // yield return false only waits one frame, so the request is checked once per frame until
        // it is done.
        while(!req.IsDown())
        {
            yield return false;
        }

        var result  = req.GetResponsePacket();
        // Started on its own and not stored in leaderboardCoroutine, so only StopAllCoroutines
        // cancels it.
        StartCoroutine(OnComleteRefresh(result));
    }

    


    IEnumerator OnComleteRefresh(DataFrame result)
    {

        if (localRegionFlag)
            localRegionFlag.sprite = FlagResurces.CodeToSprite(GameNetwork.GetCountryCode());
        CleanList();

        // Resuming at end of frame means the rows destroyed by CleanList are gone before the new
        // ones are built.
        yield return new WaitForEndOfFrame();
        loading.SetActive(false);

        string listJson = result.GetString("ListData");

        if (result.GetString("type")=="league")
        {
            LeagueInfoData leagueData = new LeagueInfoData(result);
            // Calls OnChangeLeague once for every league id up to the current one. For example, id
            // 3 gives calls for 1, 2 and 3.
            for (int i=1;i<=leagueData.id;i++)
            {
                MissionManager.OnChangeLeague(i);
            }
            leagueInfoSlot.SetInfo(leagueData);
            leagueInfoSlot.gameObject.SetActive(true);
        }


        // Placeholder that keeps the account id available for matching rows when the response has
        // no MyData.
        LeaderBoardUserData myData = new LeaderBoardUserData(GameNetwork.GetAccounId(), "Unknown");
        if (result.HasValue("MyData"))
        {
            myData = new LeaderBoardUserData(JObject.Parse(result.GetString("MyData")));
            mySlot.SetInfo(myData,listType);
            mySlot.Show();
            mySlot.gameObject.SetActive(true);
        }
        else
        {
            mySlot.Hide();
            mySlot.gameObject.SetActive(false);
        }

        // mySlotInList was cleared by CleanList, so this call places the pinned slot at its
        // default spot.
        SetMySlotPosition();
        JArray entries = JArray.Parse(listJson);

        List<LeaderBoardUserData> userList = new List<LeaderBoardUserData>();
        int previousRank = 0;
        foreach (JObject content in entries)
        {
            // An entry that fails to parse or set up is logged and skipped, and previousRank keeps
            // the last good rank.
            try
            {
                LeaderBoardUserData userData = new LeaderBoardUserData(content);

                // previousRank 0 marks the first row. For ranks 10 then 25, the gap is 15 > 1, so
                // the separator moves to the end before the rank-25 row is parented and ends up
                // between the two. A later gap moves the same separator again.
                if (previousRank != 0 && Mathf.Abs(userData.rank - previousRank) > 1)
                {
                    sepratorSlot.transform.SetAsLastSibling();

                    sepratorSlot.gameObject.SetActive(true);
                }

                previousRank = userData.rank;
                LeaderBoardUISlot uiSlot = Instantiate(UISlotRef);
                uiSlot.SetInfo(userData, listType);
                uiSlot.transform.SetParent(contetnList.transform);
                uiSlot.gameObject.SetActive(true);
                RectTransform rect = uiSlot.GetComponent<RectTransform>();
                rect.localScale = Vector3.one;
                userList.Add(userData);
                if(userData.accountId == myData.accountId)
                {
                    mySlotInList = uiSlot;
                }

            }
            catch
            {
                Debug.LogError("problem in fetch Object from server (smothing wrong...)!");
            }
            // Each entry waits 0.05 s, including failed ones, so 40 entries take about 2 s.
            yield return new WaitForSeconds(0.05f);
        }


        if (entries.Count < 1)
        {
            if(listType == ListType.Friends)
            {
                messagePanel.SetLable("No Friends Yet");
            }
            else
            {
                messagePanel.SetLable("List Is Empty");
            }
            messagePanel.gameObject.SetActive(true);
        }

        // Repositions again now that the player's own row may exist.
        SetMySlotPosition();
    }

    GameObject loading;

    /// <summary>
    /// Destroys every row slot found under the content list and forgets the player's row, so
    /// SetMySlotPosition falls back until a new match is found.
    /// </summary>
    public void CleanList()
    {

        sepratorSlot.gameObject.SetActive(false);
        var slotList = contetnList.GetComponentsInChildren<LeaderBoardUISlot>();
        mySlotInList =null;
        foreach (LeaderBoardUISlot child in slotList)
        {
            Destroy(child.gameObject);
        }
        messagePanel.gameObject.SetActive(false);

    }


    void DeSelectAllTabs()
    {
        foreach(var t in tabs)
        {
            ChangeTabColor(t,unSelectTabColor);
            t.rectTransform.localScale=Vector3.one;
        }
    }

    void ChangeTabColor(Image tab, Color color)
    {
        tab.color=color;

        // A child named "Icon", if present, gets the same color as its tab.
        var icon=tab.transform.Find("Icon");
        if(icon !=null)
        {
            icon.GetComponent<Image>().color=color;
        }
    }

    Coroutine leaderboardCoroutine;

    public void OnScrollLeaderBoard()
    {
        SetMySlotPosition();
    }

    LeaderBoardUISlot mySlotInList;

    public float rowHeight = 60;
    /// <summary>
    /// With no own row, the slot sits at anchored y 42.5. Otherwise it jumps to the own row's world
    /// position, and its anchored y is then raised to at least 42.5.
    /// </summary>
    public void SetMySlotPosition()
    {
        if( mySlotInList== null)
        {
            mySlot.GetRecTransform().anchoredPosition = new Vector2(0, 42.5f);
            return;
        }
        mySlot.GetRecTransform().position=mySlotInList.GetRecTransform().position;
        mySlot.GetRecTransform().anchoredPosition = new Vector2(0, Mathf.Max(mySlot.GetRecTransform().anchoredPosition.y, 42.5f));
    }
}
