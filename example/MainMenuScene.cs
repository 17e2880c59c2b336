using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using static SceneKit;

/// <summary>
/// The MainMenu scene: the MainMenu manager, the top bar (UpPanel), the menus MainMenu opens by
/// menuName (each menu object is named after its menuName, as lastReturnedMenu needs), the windows
/// and managers (MainMenuWindows.cs) and the garage (MainMenuGarage.cs). Object names are what a
/// typed click names, e.g. "MainMenu.OpenMenu League", "MainMenu.SetLeague League_1",
/// "UpPanel.ShowProfile", "Spin.Spin", "PlayButton.onClick".
/// </summary>
public static partial class MenuScenes
{
    static readonly string[] LeagueNames = { "League_1", "League_2", "League_3", "League_4", "League_5", "League_6" };

    static void BuildMainMenu()
    {
        // The menu's GameManager (isMenu): the garage's tanks stand on a flat ground.
        GameManager manager = Obj("GameManager").AddComponent<GameManager>();
        manager.isMenu = true;
        manager.mainWay = Obj("Ground").AddComponent<PatchCurve>();
        Obj("node0", manager.mainWay.transform).transform.localPosition = new Vector3(-80f, 0f, 0f);
        Obj("node1", manager.mainWay.transform).transform.localPosition = new Vector3(80f, 0f, 0f);
        manager.mainWay.transform.GetChild(0).gameObject.AddComponent<PatchNode>();
        manager.mainWay.transform.GetChild(1).gameObject.AddComponent<PatchNode>();
        manager.headHill = Obj("HeadHill").transform;
        manager.mountColliderWay = None<PatchCurve>();
        manager.hillAdvanceCanvas = None<AdvanceCanvas>();
        manager.gameCamraController = None<CameraPoint>();

        // The manager sits on its own object; the UI is under the canvas.
        MainMenu mainMenu = Obj("MainMenu").AddComponent<MainMenu>();
        GameObject root = UI("Canvas");
        mainMenu.masterBackGround = UI("MasterBackGround", root.transform);
        mainMenu.rootScene = Obj("RootScene", root.transform);

        UpPanel upPanel = BuildUpPanel(root.transform);
        mainMenu.upPanel = upPanel;

        Transform menus = UI("Menus", root.transform).transform;
        Menu first = AddMenu(menus, "MainMenu", true);
        first.closeable = false;
        Menu league = AddMenu(menus, "League", false);
        Menu garage = AddMenu(menus, "Upgrade", false);
        Menu offline = AddMenu(menus, "OfflinePlay", false);
        Menu friends = AddMenu(menus, "PlayWithFriends", false);
        Menu leaderBoard = AddMenu(menus, "LeaderBoard", false);
        Menu challenge = AddMenu(menus, "Challenge", false);
        mainMenu.firstMenu = first;
        mainMenu.currentMenu = first;
        mainMenu.lockMenu = None<Menu>();
        mainMenu.menus = new[] { first, league, garage, offline, friends, leaderBoard, challenge };
        mainMenu.otherWindows = new List<WindowsOpener>();

        Windows windows = BuildWindows(root.transform, mainMenu, upPanel);

        Transform main = first.transform;
        Btn("PlayButton", main, () => mainMenu.OpenMenu(league));
        Btn("PlayWithFriendsButton", main, () => mainMenu.OpenMenu(friends));
        Btn("LeaderBoardButton", main, () => mainMenu.OpenMenu(leaderBoard));
        Btn("ChallengeButton", main, () => mainMenu.OpenMenu(challenge));
        Btn("TournamentButton", main, mainMenu.Tournament);
        Btn("GemShopButton", main, () => Shop.OpenGemShop());
        Btn("CoinShopButton", main, () => Shop.OpenCoinShop());
        Btn("DailySpinButton", main, () => upPanel.uiSpin.Show());
        Btn("MissionsButton", main, () => windows.missions.Open());
        Btn("SettingsButton", main, () => windows.setting.Open());

        // The leagues: a button per league (SetLeague checks the coins, then opens the garage).
        LeagueMenu leagueMenu = league.gameObject.AddComponent<LeagueMenu>();
        leagueMenu.missionBadge = Badge("missionBadge", league.transform);
        foreach (string name in LeagueNames)
        {
            Btn(name, league.transform, () => mainMenu.SetLeague(name));
        }
        Btn("LeagueMissions", league.transform, () => windows.missions.Open());
        Btn("LeagueInfoButton", league.transform, LeagueInfoWindow.Open);

        BuildGarage(garage, mainMenu);

        Btn("PlayOffline", offline.transform, mainMenu.PlayOffline);

        PlaywithFrinds playWithFriends = friends.gameObject.AddComponent<PlaywithFrinds>();
        playWithFriends.leftPlayer = Player("leftPlayer", friends.transform);
        playWithFriends.rightPlayer = Player("rightPlayer", friends.transform);
        Btn("PlayOfflineWithFriend", friends.transform, playWithFriends.PlayOffline);
        Btn("ShareInvite", friends.transform, playWithFriends.ShareInvateLink);

        BuildLeaderBoard(leaderBoard);
        BuildChallenge(challenge);

        mainMenu.wellcome_Tutorial = WellcomeTutorial(root.transform, main.Find("PlayButton").GetComponent<RectTransform>());
    }

    /// <summary>A menu panel; all but the first start off and are opened by MainMenu.OpenMenu.</summary>
    static Menu AddMenu(Transform parent, string menuName, bool active)
    {
        Menu menu = UI<Menu>(menuName, parent, active);
        menu.menuName = menuName;
        menu.prevMenu = None<Menu>();
        return menu;
    }

    static BadgeUI Badge(string name, Transform parent)
    {
        BadgeUI badge = UI<BadgeUI>(name, parent);
        badge.numberText = Text("number", badge.transform);
        return badge;
    }

    /// <summary>A player card (UserInfo): avatar, name, level.</summary>
    static UserInfo Player(string name, Transform parent)
    {
        UserInfo info = UI<UserInfo>(name, parent);
        info.avatar = UI<Image>("avatar", info.transform);
        info.name = Text("name", info.transform);
        info.level = Text("level", info.transform);
        info.winnProgress = None<ProgressBar>();
        info.uiTurnInfo = None<UITurnCounter>();
        return info;
    }

    /// <summary>A scroll list: a ScrollRect whose content is a child named "content".</summary>
    static ScrollRect Scroll(string name, Transform parent)
    {
        ScrollRect scroll = UI<ScrollRect>(name, parent);
        scroll.content = UI("content", scroll.transform).GetComponent<RectTransform>();
        return scroll;
    }

    /// <summary>The top bar: coins, gems, nickname, level and XP of the logged-in account, the inbox badge and the spin badges.</summary>
    static UpPanel BuildUpPanel(Transform parent)
    {
        GameObject go = UI("UpPanel", parent);
        go.AddComponent<Animator>().AddState("Idle", 0f);
        UpPanel panel = go.AddComponent<UpPanel>();
        panel.back = Btn("back", go.transform, () => MainMenu.p.Back());
        panel.setting = Btn("setting", go.transform);
        panel.coin = Text("coin", go.transform);
        panel.gem = Text("gem", go.transform);
        panel.userName = Text("userName", go.transform);
        panel.level = Text("level", go.transform);
        panel.xp = Text("xp", go.transform);
        panel.xpSlider = UI<Slider>("xpSlider", go.transform);
        panel.avatar = UI<Image>("avatar", go.transform);
        panel.levelIcon = UI<Image>("levelIcon", go.transform);
        panel.messageBadge = Badge("messageBadge", go.transform);
        panel.spinBadge = UI("spinBadge", go.transform);
        panel.spinBadgeCount = Text("spinBadgeCount", panel.spinBadge.transform);
        panel.freeSpinBadge = UI("freeSpinBadge", go.transform);
        panel.spinTimer = UI("spinTimer", go.transform);
        panel.spinTimerText = Text("spinTimerText", panel.spinTimer.transform);
        return panel;
    }

    /// <summary>
    /// The leaderboards: a tab button per list (named after LeaderBoardUI.ListType: "Local.onClick" shows
    /// the local one), a "Loading" child, the row template and the pinned row of the player.
    /// </summary>
    static void BuildLeaderBoard(Menu menu)
    {
        LeaderBoardUI board = menu.gameObject.AddComponent<LeaderBoardUI>();
        UI("Loading", menu.transform);
        board.tabs = new List<Image>();
        foreach (LeaderBoardUI.ListType tab in new[] { LeaderBoardUI.ListType.Global, LeaderBoardUI.ListType.Local, LeaderBoardUI.ListType.Friends, LeaderBoardUI.ListType.League })
        {
            Button button = Btn(tab.ToString(), menu.transform);
            button.onClick.AddPersistentListener(board, "RefreshLeaderBoard", (int)tab);
            board.tabs.Add(button.GetComponent<Image>());
        }
        board.contetnList = UI("rows", menu.transform).GetComponent<RectTransform>();
        board.listParetn = board.contetnList;
        board.sepratorSlot = UI("seprator", board.contetnList, false).GetComponent<RectTransform>();
        board.UISlotRef = LeaderBoardRow("row", menu.transform);
        board.mySlot = LeaderBoardRow("mySlot", menu.transform);
        board.mySlot.gameObject.SetActive(true);
        board.messagePanel = UI<ButtonLable>("messagePanel", menu.transform);
        board.messagePanel.lable_txt = Text("lable", board.messagePanel.transform);
        board.leagueInfoSlot = UI<LeaderboardLeagueInfoUI>("leagueInfo", menu.transform);
    }

    /// <summary>
    /// The daily challenge ("Challenge"): five cells (Cell0..Cell4, a league each; "Cell0.OnClick" plays it
    /// through the garage), its timer and the info panel ("Challenge.ShowInfo").
    /// </summary>
    static void BuildChallenge(Menu menu)
    {
        ChallengeInfoPanel panel = UI<ChallengeInfoPanel>("ChallengeInfoPanel", menu.transform);
        panel.gameObject.AddComponent<CanvasGroup>();
        panel.conquest = UI<Text>("conquest", panel.transform);
        panel.time = UI<Text>("time", panel.transform);
        panel.prize = UI<Text>("prize", panel.transform);
        panel.characters = new List<Image> { UI<Image>("character1", panel.transform), UI<Image>("character2", panel.transform) };

        ChallengeManager manager = menu.gameObject.AddComponent<ChallengeManager>();
        manager.timerLable = UI<Text>("timer", menu.transform);
        manager.challengeInfo = new Challenge { name = "Daily", id = 1, type = ChallengeType.Normal, coin = 100, time = new CustomTime(1, 0, 0, 0) };
        for (int i = 0; i < 5; i++)
        {
            ChallengeCell cell = UI<ChallengeCell>("Cell" + i, menu.transform);
            cell.icon = cell.gameObject.AddComponent<Image>();
            cell.gameObject.AddComponent<Button>();
            cell.id = i;
            cell.data = new ChallengeCellData(manager.challengeInfo)
            {
                id = i, show = true, graphicId = i,
                legauename = (LeagueName)System.Enum.Parse(typeof(LeagueName), LeagueNames[i]),
                gift = new Gift(GiftType.Coin, (200 * (i + 1)).ToString()),
            };
        }
    }

    static LeaderBoardUISlot LeaderBoardRow(string name, Transform parent)
    {
        GameObject go = UI(name, parent, false);
        go.AddComponent<CanvasGroup>();
        LeaderBoardUISlot row = go.AddComponent<LeaderBoardUISlot>();
        row.profileButton = Btn("profileButton", go.transform);
        row.requestMatchButton = Btn("requestMatchButton", go.transform);
        return row;
    }

    /// <summary>
    /// The menu's first-visit tutorial (played at level 1 until done, kept as "inTut_wellcome_c"): a greeting
    /// finished by a tap (IntractTutorial.OnTap), then a tap on the Play button.
    /// </summary>
    static TutorialItem WellcomeTutorial(Transform parent, RectTransform playButton)
    {
        TutorialItem item = UI("WellcomeTutorial", parent).AddComponent<TutorialItem>();
        item.title = "wellcome";
        item.parts = new List<TutorialItem.TutorialPart>
        {
            new TutorialItem.TutorialPart
            {
                name = "greeting", targetRect = None<RectTransform>(), viewRect = None<RectTransform>(),
                intractType = TutorialItem.IntractType.Tap, delay = 1f, description = "Welcome, Commander! Tap to go on.",
                useActor = true, actor = TutorialManager.TutorialActor.Actor1, actorDialog = "Welcome to the battlefield!",
            },
            new TutorialItem.TutorialPart
            {
                name = "play", targetRect = playButton, viewRect = None<RectTransform>(),
                intractType = TutorialItem.IntractType.Tap, description = "Tap Play to pick a league.",
            },
        };
        return item;
    }
}
