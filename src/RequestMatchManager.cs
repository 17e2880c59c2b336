/*
 * Handles player-to-player match requests both ways. Outgoing, StartRequest wraps the opponent's
 * data, Show_LeagueList unlocks only leagues both players can afford and have reached, and
 * SelectLeague sends the request. Incoming, OnMatchRequest shows an accept or reject notification,
 * or caches the request in a static list when no instance exists so ShowCashedRequest can replay
 * it after one starts. Accepting borrows the league price, builds the match and opens the Upgrade
 * menu, while an opponent's rejection drops borrowed coins and may send the player home.
 * RequestMatchData carries the opponent's account, coins, level, avatar and league.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

public class RequestMatchManager : MonoBehaviour {

    public static RequestMatchManager p;

    public WindowsOpener requestMenu;
    public GameObject selectLeague_Panel;
    public GameObject sendDone_Panel;
    public TextMeshProUGUI doneMessage_txt;
    public ScrollRect leagueList;
    [Range(0f, 1f)]
    public float startListposition;

    double targetAccountId;
    /// <summary>
    /// The outgoing request, set by StartRequest; Show_LeagueList and SelectLeague read it, so a
    /// StartRequest overload must run first.
    /// </summary>
    RequestMatchData requestData;
    /// <summary>
    /// Static so requests that arrive while p is null are kept until an instance starts; it holds
    /// at most one entry per accountId.
    /// </summary>
    public static List<RequestMatchData> requestCash;

    private void Awake()
    {
        p = this;
    }
    private void Start()
    {
        StartCoroutine(ShowCashedRequest());
    }
    private void Update()
    {
    }
    /// <summary>
    /// Waits 3 s after Start, then feeds each cached request to OnMatchRequest half a second apart
    /// and empties the list. p is set by then, so replayed requests are shown instead of cached
    /// again; a null list ends at once.
    /// </summary>
    public IEnumerator ShowCashedRequest() {
        if(requestCash != null) {
            yield return new WaitForSeconds(3f);
            foreach (var item in requestCash) {
                OnMatchRequest(item);
                yield return new WaitForSeconds(.5f);
            }
            requestCash.Clear();
        }
        yield return null;
    }
    public static void AddRequestToCash(RequestMatchData request) {
        if(requestCash == null) {
            requestCash = new List<RequestMatchData>();
        }
        // A later request from the same account is dropped and the first kept, so a replay shows
        // one notification per player.
        if (!requestCash.Exists(x => x.accountId == request.accountId)) {
            requestCash.Add(request);
        }
    }
    public void Show_LeagueList() {
        sendDone_Panel.SetActive(false);
        selectLeague_Panel.SetActive(true);
        requestMenu.Open();
        List<LeagueUISlot> slots = new List<LeagueUISlot>();
        slots.AddRange(leagueList.content.GetComponentsInChildren<LeagueUISlot>());
        // The scroll position is reset to the inspector value on every opening.
        leagueList.horizontalNormalizedPosition = startListposition;
        Debug.Log("Oponent Coins : "+ requestData.coins);
        // A slot unlocks only when the league price fits both players' coins and both levels reach
        // its unlockLevel. At price 200 with 500 own coins and 150 for the opponent it locks with
        // the coin message; the coin test runs first, so a slot failing both shows only that
        // message.
        foreach(LeagueUISlot slot in slots){
            var league = slot.GetLeague();
            if(league.GetCoin() <= GameNetwork.GetOnlineCoins() && league.GetCoin() <= requestData.coins) {
                if(GameNetwork.GetLevel() >= slot.unlockLevel && requestData.level >= slot.unlockLevel) {
                    // league and slot are declared per iteration, so each handler captures its own
                    // slot's league.
                    slot.RefreshInfo(() => { SelectLeague(league); });
                    slot.UnLock();
                }
                else {
                    slot.RefreshInfo(() => { MessageBox.ShowShortMessage("You or your opponent need to be in upper level!", slot.transform.position,2f); });
                    slot.Lock();
                }
            }
            else
            {
                slot.RefreshInfo(() => { MessageBox.ShowShortMessage("You or your opponent don't have enough coin!",slot.transform.position,2f); });
                slot.Lock();
            }
        }

    }
    /// <summary>
    /// The sent text depends on whether the opponent is online; the league is stored before sending
    /// because SendMatchRequest reads it.
    /// </summary>
    public void SelectLeague (OnlineLeague league) {
        selectLeague_Panel.SetActive(false);
        sendDone_Panel.SetActive(true);
        if(requestData.isOnline) {
            doneMessage_txt.text = "Request sent. We will notif you with your opponent answer. \n Request  <color=red><b>Expired</b></color> if you quit the game.";
        }
        else {
            doneMessage_txt.text = "Request Sent. Your opponent if offline now but they will be notified! \n Request will be <color=red><b>Expired</b></color> if you quit the game.";
        }
        requestData.SetLeague(league);
        SendMatchRequest();
       
        
    }
    /// <summary>
    /// Sends by account id and league name, logs the event, sets the league on Match for the coming
    /// game and refreshes the leaderboard.
    /// </summary>
    public void SendMatchRequest() {
        GameNetwork.MatchRequest(requestData.accountId, requestData.GetLeague().name);
        AnalyticsManager.DesignEvent(AnalyticsManager.Event.Action, AnalyticsManager.Event.MatchRequest, requestData.GetLeague().name);
        Match.SetLeague(requestData.GetLeague());
        LeaderBoardUI.RefreshLeaderBoard();
    }
    public void StartRequest(LeaderBoardUserData userData) {
        requestData = new RequestMatchData(userData);
        Show_LeagueList();
    }
    public void StartRequest(ProfileInfo profileInfo) {
        requestData = new RequestMatchData(profileInfo);
        Show_LeagueList();
    }
    public void StartRequest(RequestMatchData requestData) {
        this.requestData = requestData;
        Show_LeagueList();
    }
    /// <summary>
    /// With no instance the request is only cached. Otherwise the request window closes, Match gets
    /// the offered league before the player answers, and the notification's first button accepts
    /// and the second rejects, each playing its sound first.
    /// </summary>
    public static void OnMatchRequest (RequestMatchData requestData) {

        if(p == null) {
            AddRequestToCash(requestData);
            return;
        }
        p.requestMenu.Hide();
        Match.SetLeague(requestData.GetLeague());
        AudioManager.PlayAudioFx(ShareResource.instance.matchRequestAudioFx, 1f, 1f, false, 0.2f);
        NotificationMessage notif = new NotificationMessage(requestData.nickName, "Invites You to Battle \n (for <size=110%><color=yellow>*" + requestData.GetLeague().GetCoin()+  "*</color></size> Coins) ", NotificationMessage.MessageType.MatchRequest,requestData.avatar.GetSprite());
        AnalyticsManager.DesignEvent(AnalyticsManager.Event.View, AnalyticsManager.Event.MatchRequestNotification, requestData.GetLeague().name);
        MessageBox.Show_Notification(notif,0f, () => {
            AudioManager.PlayAudioFx(ShareResource.instance.matchRequestAcceptAudioFx, 1f, 1f, true);
            AcceptMatchRequest(requestData);
        },() => { AudioManager.PlayAudioFx(ShareResource.instance.matchRequestRejectAudioFx, 1f, 1f, true); RejectMatchRequest(requestData); },"Let's Go!","Not Now!");
    }
    /// <summary>
    /// Runs when the opponent accepts a request we sent: open notifications close, then a new one
    /// lets the player start, which replaces any borrowed amount with this league's price, builds
    /// the match and opens Upgrade; declining rejects the request.
    /// </summary>
    public static void OnMatchRequestAccept (RequestMatchData requestData) {
        MessageBox.CloseAllNotifcation();
        if(p != null)
            p.requestMenu.Hide();
        AudioManager.PlayAudioFx(ShareResource.instance.matchRequestAudioFx, 1f, 1f,false,0.2f);
        NotificationMessage notif = new NotificationMessage(requestData.nickName, " is Ready to Battle", NotificationMessage.MessageType.MatchRequest,requestData.avatar.GetSprite());
        MessageBox.Show_Notification(notif, 0f, 
        () => { 
            GameStaticData.data.onlineMode = GameOnlineMode.RequestMatch;
            TankData myTank = TankManager.instance.GetMyTankData();
            Match.MatchLeague(requestData, myTank);
            GameNetwork.RemoveBorrowCoins();
            GameNetwork.BorrowingCoins(requestData.GetLeague().GetCoin());
            MenuNavigator.OpenMenu("Upgrade");
            MissionManager.OnDifferentRequestMatch(requestData.accountId);
            AudioManager.PlayAudioFx(ShareResource.instance.matchRequestAcceptAudioFx, 0.6f, 1f, true);
            
        },() => {  AudioManager.PlayAudioFx(ShareResource.instance.matchRequestRejectAudioFx, 0.6f, 1f, true); RejectMatchRequest(requestData);},"Let'sGo","Reject");
    }

    /// <summary>
    /// Reacts to the opponent's rejection: adds a local inbox message stamped with the current time
    /// and drops any borrowed coins.
    /// </summary>
    public static void OnMatchRequestReject (RequestMatchData requestData) {
        Message message = new Message();
        message.accountId = requestData.accountId;
        message.avatar = requestData.avatar;
        message.dateTime = DateTime.Now;
        message.nickname = requestData.nickName;
        message.type = Message.MessageType.SimpleMessage;
        message.message = requestData.nickName + " rejected your request .";
        GameNetwork.AddLocalMessage(message);
        GameNetwork.RemoveBorrowCoins();
        // The rejection is left in the inbox. During matchmaking it also reloads the main menu; in
        // the Upgrade menu it rejects the stored request and goes home.
        if (MathThePlayerLevel.P != null) {
            MessageBox.p.Show_CustomButton_Icon(ShareResource.GetSticker("sad"),"Match Fail!", "Your Opponent Dropped Out. Request Another Match!","Okay!",null,()=> {
                LevelManager.LoadScene("MainMenu",true, true);
            });
        }
        else if(MainMenu.p.GetCurrnetMenu().menuName == "Upgrade") {
            MessageBox.p.Show_CustomButton_Icon(ShareResource.GetSticker("sad"), "Match Fail!", "Your Opponent Dropped Out. Request Another Match!", "Okay!", null, () => {
                RejectMatchRequest();
                MainMenu.p.GoToMainManu();
            });
        }
        
    }
    /// <summary>
    /// Any earlier borrowed amount is removed before this league's price is borrowed, and the match
    /// is built before the windows, upgrade box and message box close and Upgrade opens.
    /// </summary>
    public static void AcceptMatchRequest(RequestMatchData requestData) {
        AnalyticsManager.DesignEvent(AnalyticsManager.Event.Action, AnalyticsManager.Event.AcceptMatchRequest, requestData.GetLeague().name);
        MessageBox.CloseAllNotifcation();
        GameNetwork.AcceptMatchRequest(requestData.accountId);
        GameNetwork.RemoveBorrowCoins();
        GameNetwork.BorrowingCoins(requestData.GetLeague().GetCoin());
        GameStaticData.data.onlineMode = GameOnlineMode.RequestMatch;
        TankData myTank = TankManager.instance.GetMyTankData();
        Match.MatchLeague(requestData, myTank);
        MainMenu.CloseAllWindows();
        UpgradeMessageBox.Close();
        MessageBox.Close();
        MenuNavigator.OpenMenu("Upgrade");
        MissionManager.OnDifferentRequestMatch(requestData.accountId);
    }
    /// <summary>
    /// Tells the network by account id and logs the league name; it leaves borrowed coins alone, so
    /// callers such as Back and OnMatchRequestReject drop them themselves.
    /// </summary>
    public static void RejectMatchRequest (RequestMatchData requestData) {
        GameNetwork.RejectMatchRequest(requestData.accountId);
        AnalyticsManager.DesignEvent(AnalyticsManager.Event.Action, AnalyticsManager.Event.RejectMatchRequest, requestData.GetLeague().name);
    }
    public static void RejectMatchRequest () {
        // Rejects whatever request the current match holds; a league match holds none.
        if (Match.GetRequestMatchData() != null)
            RejectMatchRequest(Match.GetRequestMatchData());
    }
}
/// <summary>
/// Snapshot of an opponent for a request. The leaderboard and profile constructors leave nickName,
/// avatar and league unset, so the league comes later through SetLeague; the DataFrame constructor
/// fills all fields and resolves the league by name through GameNetwork, and the account-only
/// constructor sets just accountId.
/// </summary>
public class RequestMatchData
{

    public long accountId;
    public string nickName;
    public long coins;
    public int level;
    public Avatar avatar;
    OnlineLeague league;
   
    public bool isOnline;
    public string regionCode;

    public RequestMatchData(LeaderBoardUserData userData) {
        this.coins = userData.coins;
        this.level = userData.level;
        this.accountId = userData.accountId;
        this.isOnline = userData.isOnline;
        this.regionCode = userData.region;
    }
    public RequestMatchData (ProfileInfo profileInfo) {
        this.coins = profileInfo.coins;
        this.level = profileInfo.level;
        this.accountId = profileInfo.accountId;
        this.isOnline = profileInfo.isOnline;
        this.regionCode = profileInfo.region;
    }
    public RequestMatchData (long accountId) {
        this.accountId = accountId;
    }
    public RequestMatchData (DataFrame matchData) {
        this.coins = matchData.GetLong("coins");
        this.level = matchData.GetInt("level");
        this.accountId = matchData.GetLong("accountId");
        this.isOnline = matchData.GetBoolean("isOnline");
        string leagueName = matchData.GetString("leagueName");
        this.nickName = matchData.GetString("nickname");
        this.avatar = new Avatar(matchData.GetInt("avatar"));
        this.regionCode = matchData.GetString("region");
        // Resolved after all fields are read, and needs GameNetwork.instance to exist.
        SetLeague(GameNetwork.instance.FindOnlineLeague(leagueName));
    }
    public void SetLeague(OnlineLeague league) {
        this.league = league;
    }
    public OnlineLeague GetLeague() {
        return this.league;
    }
}
