/*
 * Static callbacks that turn network and account events into scene, UI and analytics reactions.
 * Login and server outcomes go to AutoLogin_Scene, most of them after logging an AnalyticsManager
 * design event. Coin, gem, experience and message events refresh UpPanel. Match request packets
 * are wrapped in RequestMatchData and passed to RequestMatchManager. Every coin change also runs
 * the free gift check, which may add a local gift message to GameNetwork.
 */
using UnityEngine;

public static class GameEventHandler
{
    public static void OnDisconnect(GameNetwork.OnDisconnectType type)
    {
        Debug.Log("OnDisconnect");
        // With no AutoLogin_Scene instance in P, the disconnect type is ignored and the AutoLogin
        // scene is loaded instead.
        if (AutoLogin_Scene.P != null)
        {
            switch (type)
            {
                case GameNetwork.OnDisconnectType.NotFoundServer:
                    AutoLogin_Scene.OnServerError();
                    break;
                case GameNetwork.OnDisconnectType.NotFoundAccount:
                    AnalyticsManager.DesignEvent(AnalyticsManager.Event.Login, AnalyticsManager.Event.Failed, AnalyticsManager.Event.NotfoundAccount);
                    AutoLogin_Scene.OnAccountNotFound();
                    break;
                default:
                    // Disconnect types other than the two above go to the instance method on P
                    // rather than to the static handlers.
                    AutoLogin_Scene.P.OnCanNotConnectToServer();
                    break;
            }
        }
        else
        {
            Debug.Log("VAAAAA");
            LevelManager.LoadScene("AutoLogin", true, true);
        }
    }

    public static void OnLoginToServer()
    {
        AnalyticsManager.DesignEvent(AnalyticsManager.Event.Login, AnalyticsManager.Event.Success);
        AutoLogin_Scene.OnLoginToServer();
    }

    public static void OnServerError(ServerErrorType type)
    {
        // ServerErrorType values other than these three fall through with no analytics event and
        // no scene call.
        switch (type)
        {
            case ServerErrorType.ForceUpdate:
                AnalyticsManager.DesignEvent(AnalyticsManager.Event.Login, AnalyticsManager.Event.Failed, AnalyticsManager.Event.ForceUpdate);
                AutoLogin_Scene.OnForceUpdateRequired();
                break;
            case ServerErrorType.Maintenance:
                AnalyticsManager.DesignEvent(AnalyticsManager.Event.Login, AnalyticsManager.Event.Failed, AnalyticsManager.Event.Maintenance);
                AutoLogin_Scene.OnServerOnMaintenance();
                break;
            case ServerErrorType.ServerError:
                AnalyticsManager.DesignEvent(AnalyticsManager.Event.Login, AnalyticsManager.Event.Failed, AnalyticsManager.Event.ServerError);
                AutoLogin_Scene.OnServerError();
                break;
        }
    }

    public static void OnNewMessage()
    {
        AudioManager.PlayAudioFx(ShareResource.instance.notificationAudioFx, 0.4f, 1f, true, 0f);
        UpPanel.P.OnNewMessage();
    }

    public static void OnInitializeLoginData(DataFrame p)
    {
    }

    public static void OnEarnCup(int cups)
    {
        Debug.Log("OnEarnCup " + cups);
        Result.OnEarnCup(cups);
    }

    public static void OnLoseCup(int cups)
    {
        Debug.Log("OnLoseCup " + cups);
        Result.OnLoseCup(cups);
    }

    public static void OnLevelUp()
    {
        // Missions and the result screen are told first; the message box then shows the level read
        // back from GameNetwork.
        MissionManager.OnLevelUp();
        Result.OnLevelUp();
        LevelUpMessageBox.Show(GameNetwork.GetLevel());
    }

    public static void OnAddedExperience(int addValue)
    {
    }

    public static void OnExperienceChange(int defValue)
    {
        UpPanel.Refresh();
    }

    public static void OnMatchRequestAccepted(DataFrame packet)
    {
        // Each match request handler builds a RequestMatchData from the raw packet before
        // forwarding it.
        RequestMatchData data = new RequestMatchData(packet);
        RequestMatchManager.OnMatchRequestAccept(data);
    }

    public static void OnMatchRequestRejected(DataFrame packet)
    {
        RequestMatchData data = new RequestMatchData(packet);
        RequestMatchManager.OnMatchRequestReject(data);
    }

    internal static void OnMatchRequest(DataFrame packet)
    {

        Debug.Log("match requested " + packet.ToString());
        RequestMatchData data = new RequestMatchData(packet);
        RequestMatchManager.OnMatchRequest(data);
    }

    public static void OnChangeCoins()
    {
        UpPanel.OnChangeCoins(GameNetwork.GetOnlineCoins(true));
        // Running the check after the display update means any coin change can queue a gift.
        ChekForFreeGift();
    }

    /// <summary>
    /// Queues a local 500-coin gift whenever online plus borrowed coins fall under 500. It is
    /// checked on every coin change; while an earlier free gift is still uncollected no other one
    /// is added.
    /// </summary>
    public static void ChekForFreeGift()
    {
        // Example: 300 online plus 150 borrowed coins is 450, under 500, so a gift is queued
        // unless an unread Gift message with accountId 0 already exists.
        if (GameNetwork.GetOnlineCoins(true) + GameNetwork.GetBorrowCoins() < 500 &&
            !GameNetwork.instance.GetMessages().Exists(m => m.type == Message.MessageType.Gift && m.accountId == 0 && !m.IsReaded()))
        {
            Gift gift = new Gift(GiftType.Coin, "500");
            // The accountId 0 given here is the value the check above looks for, which blocks a
            // second gift until this one is read.
            Message m = new Message(Message.MessageType.Gift, gift, "Free Gift", "you got free Coins from Commander", "Commander",
                0, new Avatar(1000));
            GameNetwork.AddLocalMessage(m);
        }
    }

    public static void OnChangeGems()
    {
        UpPanel.OnChangeGems(GameNetwork.GetGem());
    }

}
