/*
 * Wraps the GameAnalytics SDK in static helpers that turn enum members into the strings the SDK
 * expects. The design-event overloads join their Event, ItemIds and ResurceType arguments and any
 * text into one colon-separated event id. When a float is given, it goes in the event's value
 * rather than in the id. The business and resource helpers send fixed currencies ("USD", "Soft")
 * along with enum names. Every call sits in a try with an empty catch, so SDK errors are dropped
 * silently.
 */
using UnityEngine;
using GameAnalyticsSDK;

public class AnalyticsManager : MonoBehaviour
{
    /// <summary>
    /// Members are sent by name through ToString, so renaming one changes the reported event id;
    /// the trailing numbers are their int values. Unity stores serialized enum fields, such as
    /// AnalyticsButton's, as those ints. Inserting or reordering members therefore changes what
    /// saved scenes and prefabs refer to.
    /// </summary>
    [System.Serializable]
    public enum Event
    {
        None,
        Login,              //1
        ReTry,              //2
        Register,           //3
        Start,              //4
        Success,            //5
        Failed,             //6
        Button,             //7
        GarageSwipeTank,    //8
        View,               //9
        Action,             //10
        Reconnect,          //11
        Resume,             //12
        Game,               //13
        EndTurns,           //14
        FastTurns,          //15
        TurnOuts,           //16
        Shoot,              //17
        FireAmmo,           //18
        Menu,               //19
        PlayWithFriends,    //20
        OnlineVersus,       //21
        Challenges,         //22
        Clan,               //23
        Tornumanet,         //24
        League,             //25
        Leaderboard,        //26
        Local,              //27
        Friends,            //28
        OtherProfile,       //29
        Messages,           //30
        SendSupport,        //31
        Settings,           //32
        SelfProfile,        //33
        EditProfile,        //34
        Shop,               //35
        Spin,               //36
        LeagueInfo,         //37
        SendGift,           //38
        ShareLink,          //39
        PracticeOffline_Menu,       //40
        PracticeOffline_Connection, //41
        MissionAndPrize,    //42
        CompleteMission,    //43
        Promotion,          //44
        BattleScene,        //45
        AutoReload,         //46
        Go,                 //47
        SwipeTank,          //48
        LeaveGame,          //49
        Radio,              //50
        Chat,               //51
        SoundOff,           //52
        Rematch,            //53
        FriendRequestInProfile, //54
        FriendRequestInResult,  //55
        BackToBattleSceneSelect,     //56
        BackToMainMenu,      //57
        HeadShot,      //58
        PerfectShot,      //59
        SmallChestShot,      //60
        BigChestShot,      //61
        HelicopterShot,      //62
        BalloonShot,      //63
        Missed,           //64
        Mountain,           //65
        Chest,           //66
        Balloon,           //67
        Helicopter,           //68
        Ammo,           //69
        Free,           //70
        Ads,           //71
        Prim,           //72
        Drill,           //73
        Low,           //74
        Med,           //75
        Heavy,           //76
        Shield,           //77
        AirForce,           //78
        Drone,           //79
        FirendRequest,           //80
        MatchRequest,           //81
        MatchRequestNotification,           //82
        AcceptMatchRequest,           //83
        RejectMatchRequest,           //84
        LeaveInMatchScene,           //85
        LeaveResult,           //86
        LeaveInGame,           //87
        BotMatch,           //88
        HumanMatch,           //89
        WinWithBot,           //90
        LoseWithBot,           //91
        UseAmmo,           //92
        FinishGameTurns,           //93
        ServerError,           //94
        UnFriend,           //95
        ShareProfile,           //96
        GemShop,            //97
        CoinShop,            //98
        SendVoice,            //99
        SendChat,            //100
        Maintenance,            //101
        ForceUpdate, //102
        NotfoundAccount,//103
        TopPlayers,//104
        AcceptRematch,//105
    }

    /// <summary>
    /// Sent by name as the item type of business and resource events, and as the last part of some
    /// design event ids.
    /// </summary>
    public enum ResurceType
    {
        None,
        Promotion,
        SpinPrem,
        Coin,
        Gem,
        Cup,
        Xp,
        Drone,
        AirForce,
        Shield
    }

    /// <summary>
    /// AddResourceEvent maps these to the SDK's Source and Sink flows.
    /// </summary>
    public enum ResourceEvent
    {
        Earn,
        Use
    }

    /// <summary>
    /// Sent by name as the cart type of a business event.
    /// </summary>
    public enum SKU
    {
        SpinPrem,
        GemPack1,
        GemPack2,
        GemPack3,
        GemPack4,
        GemPack5,
        GemPack6,
        Promotion1,
        Promotion2,
        Promotion3
    }

    /// <summary>
    /// Sent by name as an item id or as a middle part of design event ids; None is what the
    /// string-SKU BusinessEvent always reports.
    /// </summary>
    public enum ItemIds
    {
        None,
        Spin_free,
        Spin_ad,
        Spin_prem,
        InviteFriend,
        Gift,
        Mission,
        BattleScene,
        BuyAvatar,
        BuyPowerup,
        UpgradePowerUp,
        TankPimp,
        UpgradeDefense,
        BuyTankTheme,
        UpgradeArmory,
        BuyTank,
        GemToCoin,
        RematchPrize,
        ExtraCoin,
        Notif,
        BulletUpgrade,
        GemPurchase
    }

    /// <summary>
    /// SDK errors are swallowed here, as in every helper in this class, so analytics problems never
    /// reach game code.
    /// </summary>
    internal static void Init()
    {
        try
        {
            GameAnalytics.Initialize();
        }
        catch
        {

        }
    }

    /// <summary>
    /// Reports currency "USD", the item type's name, item id "None" and the given text as the cart
    /// type.
    /// </summary>
    public static void BusinessEvent(int moneyAmount,
                                  ResurceType itemType,
                                     string skuType)
    {
        try
        {
            GameAnalytics.NewBusinessEvent("USD",
                                        moneyAmount,
                                        itemType.ToString(),
                                        ItemIds.None.ToString(),
                                        skuType);
        }
        catch
        {

        }
    }

    public static void AddResourceEvent(ResourceEvent eventType, ResurceType sourceType, int amount, ItemIds itemId)
    {
        try
        {
            // Undefined remains only for a ResourceEvent value that has no case below.
            GAResourceFlowType flowType = GAResourceFlowType.Undefined;
            switch (eventType)
            {
                case ResourceEvent.Earn:
                    flowType = GAResourceFlowType.Source;
                    break;
                case ResourceEvent.Use:
                    flowType = GAResourceFlowType.Sink;
                    break;
            }
            // The currency is always "Soft"; the source type becomes the item type and itemId the
            // item id.
            GameAnalytics.NewResourceEvent(flowType, "Soft", amount, sourceType.ToString(), itemId.ToString());
        }
        catch
        {

        }
    }

    /// <summary>
    /// Works like the string-SKU overload, but with a real item id and the SKU's name as the cart
    /// type.
    /// </summary>
    public static void BusinessEvent(int amount,
                                     ResurceType itemType,
                                     ItemIds itemId,
                                     SKU skuType)
    {
        try
        {
            GameAnalytics.NewBusinessEvent("USD",
                                        amount,
                                        itemType.ToString(),
                                        itemId.ToString(),
                                        skuType.ToString());
        }
        catch
        {

        }
    }

    /// <summary>
    /// GameAnalytics treats the colons used by the overloads below as separators between levels of
    /// the event id; this one sends only the event name.
    /// </summary>
    public static void DesignEvent(Event e1)
    {
        try
        {
            GameAnalytics.NewDesignEvent(e1.ToString());
        }
        catch
        {

        }
    }

    /// <summary>
    /// The float goes into the event's value, not its id.
    /// </summary>
    public static void DesignEvent(Event e1, float value)
    {
        try
        {
            GameAnalytics.NewDesignEvent(e1.ToString(), value);
        }
        catch
        {

        }
    }

    /// <summary>
    /// Example: Shop, GemPurchase and "pack1" send "Shop:GemPurchase:pack1" with no value.
    /// </summary>
    public static void DesignEvent(Event e1, ItemIds item, string value)
    {
        try
        {
            GameAnalytics.NewDesignEvent(e1.ToString() + ":" + item.ToString() + ":" + value);
        }
        catch
        {

        }
    }

    /// <summary>
    /// Unlike the overload above, the number is the value and the id stops at the item, e.g.
    /// "Shop:GemPurchase" with value 5.
    /// </summary>
    public static void DesignEvent(Event e1, ItemIds item, float value)
    {
        try
        {
            GameAnalytics.NewDesignEvent(e1.ToString() + ":" + item.ToString(), value);
        }
        catch
        {

        }
    }

    /// <summary>
    /// The key becomes the third id part, and the float is the value.
    /// </summary>
    public static void DesignEvent(Event e1, ItemIds item, string key, float value)
    {
        try
        {
            GameAnalytics.NewDesignEvent(e1.ToString() + ":" + item.ToString() + ":" + key, value);
        }
        catch
        {

        }
    }

    /// <summary>
    /// The resource type's name is the third id part, e.g. "Spin:Spin_ad:Coin".
    /// </summary>
    public static void DesignEvent(Event e1, ItemIds item, ResurceType itemType, float value)
    {
        try
        {
            GameAnalytics.NewDesignEvent(e1.ToString() + ":" + item.ToString() + ":" + itemType.ToString(), value);
        }
        catch
        {

        }
    }

    /// <summary>
    /// AnalyticsButton calls this with Button, so its joined text follows "Button:" in the id.
    /// </summary>
    public static void DesignEvent(Event e1, string value)
    {
        try
        {
            GameAnalytics.NewDesignEvent(e1.ToString() + ":" + value);
        }
        catch
        {

        }
    }

    /// <summary>
    /// Two-level id such as "Menu:Shop".
    /// </summary>
    public static void DesignEvent(Event e1, Event e2)
    {
        try
        {
            GameAnalytics.NewDesignEvent(e1.ToString() + ":" + e2.ToString());
        }
        catch
        {

        }
    }

    public static void DesignEvent(Event e1, Event e2, float value)
    {
        try
        {
            GameAnalytics.NewDesignEvent(e1.ToString() + ":" + e2.ToString(), value);
        }
        catch
        {

        }
    }

    /// <summary>
    /// The text goes after the two event names as a third id part.
    /// </summary>
    public static void DesignEvent(Event e1, Event e2, string value)
    {
        try
        {
            GameAnalytics.NewDesignEvent(e1.ToString() + ":" + e2.ToString() + ":" + value);
        }
        catch
        {

        }
    }

    /// <summary>
    /// Three event names joined, e.g. "Game:Shoot:HeadShot".
    /// </summary>
    public static void DesignEvent(Event e1, Event e2, Event e3)
    {
        try
        {
            GameAnalytics.NewDesignEvent(e1.ToString() + ":" + e2.ToString() + ":" + e3.ToString());
        }
        catch
        {

        }
    }

    public static void DesignEvent(Event e1, Event e2, Event e3, float value)
    {
        try
        {
            GameAnalytics.NewDesignEvent(e1.ToString() + ":" + e2.ToString() + ":" + e3.ToString(), value);
        }
        catch
        {

        }
    }

    /// <summary>
    /// Four-part id: three event names, then the text.
    /// </summary>
    public static void DesignEvent(Event e1, Event e2, Event e3, string value)
    {
        try
        {
            GameAnalytics.NewDesignEvent(e1.ToString() + ":" + e2.ToString() + ":" + e3.ToString() + ":" + value);
        }
        catch
        {

        }
    }
}
