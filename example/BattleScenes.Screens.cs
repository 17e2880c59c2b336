/*
 * Builds the three screen scenes around a battle (matchmaking, result and tournament) from the
 * shared helpers in BattleScenes. Each builder makes a root canvas with the screen's script
 * object, wires every reference that script reads and hooks its buttons to the script's methods.
 * The flow runs on Animator state chains: each AddState call gives a state its length, the event
 * it fires and the state it moves to, so a chain fires its events in order. Objects made with a
 * null parent are recorded as roots, so once a builder returns, Scene empties the game-script
 * references it left unset.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// The screens around a battle: matchmaking ("matchThePlayer"), the result ("Result") and the tournament
/// ("Tournament"), with the animation events their flow waits on.
/// </summary>
public static partial class BattleScenes
{
    /// <summary>Matchmaking: the player's tank drives in, the finding loop runs until an opponent is found; the
    /// reveal waits for the loop's MatchFlag event, then the Match clip's events fly the coins (MakeCoins), count the
    /// stakes into the pot (NumberAnimating) and load the battle (GotoGame).</summary>
    static void BuildMatchThePlayer()
    {
        GameManager manager = Add<GameManager>("GameManager");
        manager.isMenu = true;
        // Way takes x, y pairs, so this flat ground has two nodes, node0 at (-80, 0) and node1 at
        // (80, 0).
        manager.mainWay = Way("Ground", null, -80, 0, 80, 0);
        manager.headHill = Go("HeadHill", null, 0f, 6f).transform;
        MenuCamera();

        // The two spawns sit at x -35 and 35, both at height 4, under the tank manager.
        UIMatchTankManager tanks = Add<UIMatchTankManager>("UIMatchTankManager");
        tanks.leftSpawn = Go("leftSpawn", tanks.transform, -35f, 4f).transform;
        tanks.rightSpawn = Go("rightSpawn", tanks.transform, 35f, 4f).transform;
        tanks.leftCamera = Add<Camera>("leftCamera", tanks.transform);
        tanks.rightCamera = Add<Camera>("rightCamera", tanks.transform);

        GameObject canvas = Ui("UI", null);
        canvas.AddComponent<Canvas>();
        GameObject go = Ui("MatchThePlayer", canvas.transform);
        go.AddComponent<AudioSource>();
        Animator animator = go.AddComponent<Animator>();
        // Finding names itself as the next state, so it repeats and fires MatchFlag on every pass
        // until the script moves the animator on.
        animator.AddState("Finding", 1.5f, "MatchFlag", "Finding");
        animator.AddState("Match", 1f, "MakeCoins", "MatchCoins");
        animator.AddState("MatchCoins", 1f, "NumberAnimating", "MatchEnd");
        animator.AddState("MatchEnd", 3.5f, "GotoGame", "Matched");
        animator.AddState("Matched", 1f);
        MathThePlayerLevel match = go.AddComponent<MathThePlayerLevel>();
        match.matchAniamtor = animator;
        match.flashAnimator = Ui<Animator>("Flash", go.transform);
        match.doorAnimator = Ui<Animator>("Door", go.transform);
        // The Animator goes on the button's own object, so the GetComponent<Button> call on the
        // next line finds that button.
        match.leaveBtn = Button("LeaveButton", go.transform).gameObject.AddComponent<Animator>();
        match.leaveBtn.GetComponent<Button>().onClick.AddListener(match.Leave);
        match.matchInfoSlot = Ui<MatchInfoSlot>("MatchInfo", go.transform);
        match.matchInfoSlot.leagueName = Text("leagueName", match.matchInfoSlot.transform);
        match.matchInfoSlot.entryCoins = Text("entryCoins", match.matchInfoSlot.transform);
        match.matchInfoSlot.prizeCoins = Text("prizeCoins", match.matchInfoSlot.transform);
        match.player_Left = Player("PlayerLeft", go.transform, false);
        match.player_Right = Player("PlayerRight", go.transform, true);
        match.randomAvatar = Ui("RandomAvatar", go.transform);
        match.randomAvatarBorder = Ui<Image>("RandomAvatarBorder", go.transform);
        match.leftTankIcon = Ui<RawImage>("LeftTank", go.transform);
        match.leftTankIconShadow = Ui<RawImage>("LeftTankShadow", go.transform);
        match.rightTankIcon = Ui<RawImage>("RightTank", go.transform);
        match.leagueCoinsText = Text("LeagueCoins", go.transform);
        match.leftCoinsText = Text("LeftCoins", go.transform);
        match.rightCoinsText = Text("RightCoins", go.transform);
        match.coinsAnimationParent = Ui("Coins", go.transform).transform;
        match.coinSmaple = UiCoinSample("CoinSample", go.transform);
        match.opponentWaiting = Ui("OpponentWaiting", go.transform);
        match.opponentWaiting.SetActive(false);
        match.tipText = Ui<Text>("Tip", go.transform);
        match.tipText.gameObject.AddComponent<Animator>();
        // Cam_2 is a root at (0, 6, -30), apart from the canvas, with its own camera.
        GameObject cam2 = Go("Cam_2", null, 0f, 6f, -30f);
        match.cam_2 = cam2.AddComponent<CameraPoint>();
        match.cam_2.fakeCam = cam2.AddComponent<Camera>();
        match.cam_2.speed = 0.5f;
    }

    /// <summary>A camera rig the menu scenes' camera points drive (GameCamera).</summary>
    static void MenuCamera()
    {
        // Add has no z parameter, so the next line sets the whole position again to pull the rig
        // back to z -40.
        GameCamera cam = Add<GameCamera>("GameCamera", null, 0f, 6f);
        cam.transform.localPosition = new Vector3(0f, 6f, -40f);
        // Offset, FireBack and Shake are nested in that order, so each one's movement adds to its
        // parent's, and the main camera under Shake carries all three.
        cam.offsetCamTransform = Go("Offset", cam.transform).transform;
        cam.fireBackTransform = Go("FireBack", cam.offsetCamTransform).transform;
        cam.shakeTransform = Go("Shake", cam.fireBackTransform).transform;
        cam.mainCam = Add<Camera>("MainCamera", cam.shakeTransform);
        cam.CenterGame = Go("CenterGame").transform;
    }

    /// <summary>The result: the pot goes to the winner, then the intro clip's MakeCoins event flies the coins and
    /// shows the XP and cups; on a rematch the ReMatch clip takes the stakes (RematchProcess) and loads the battle
    /// again (GoToGame).</summary>
    static void BuildResult()
    {
        GameObject canvas = Ui("UI", null);
        canvas.AddComponent<Canvas>();
        GameObject go = Ui("Result", canvas.transform);
        Animator animator = go.AddComponent<Animator>();
        // Show runs 4.5 seconds, fires MakeCoins and settles in Idle, where the screen waits.
        animator.AddState("Show", 4.5f, "MakeCoins", "Idle");
        animator.AddState("Idle", 1f);
        // ExtraCoins fires no event and returns to Idle; only the trigger set up below leads into
        // it.
        animator.AddState("ExtraCoins", 1.5f, null, "Idle");
        // A rematch runs ReMatch, which fires RematchProcess, then ReMatchGo, whose GoToGame event
        // fires after 3 seconds.
        animator.AddState("ReMatch", 1f, "RematchProcess", "ReMatchGo");
        animator.AddState("ReMatchGo", 3f, "GoToGame", "Idle");
        animator.AddTrigger("ExtraCoins", "ExtraCoins");
        Result result = go.AddComponent<Result>();

        result.matchInfoSlot = Ui<MatchInfoSlot>("MatchInfo", go.transform);
        result.matchInfoSlot.leagueName = Text("leagueName", result.matchInfoSlot.transform);
        result.matchInfoSlot.entryCoins = Text("entryCoins", result.matchInfoSlot.transform);
        result.matchInfoSlot.prizeCoins = Text("prizeCoins", result.matchInfoSlot.transform);
        result.player_Left = Player("PlayerLeft", go.transform, false);
        result.player_Rigth = Player("PlayerRight", go.transform, false);
        // Emptied only clears fields whose type is a game script, and Slider comes from the UI
        // library, so these timer sliders are set to the empty value by hand.
        result.player_Left.timerSlider = SceneKit.None<Slider>();
        result.player_Rigth.timerSlider = SceneKit.None<Slider>();
        result.cupRoot = Ui("Cup", go.transform);
        result.cupText = Text("CupText", result.cupRoot.transform);
        result.xpRoot = Ui("Xp", go.transform);
        result.xpText = Text("XpText", result.xpRoot.transform);
        result.fadeElements = Ui<CanvasGroup>("FadeElements", go.transform);
        // The buttons come on screen with the panel's Show clip, once the count is over, and go with Hide.
        GameObject panelRoot = Ui("IntractElements", go.transform);
        GameObject panel = Ui("Buttons", panelRoot.transform);
        result.intractElementsPanel = panelRoot.AddComponent<Animator>();
        // Each state has zero length and a trigger of the same name. Buttons is active only in
        // Show, so both Hidden and Hide switch it off.
        foreach (string state in new[] { "Hidden", "Show", "Hide" })
        {
            result.intractElementsPanel.AddState(state, 0f);
            result.intractElementsPanel.AddTrigger(state, state);
            result.intractElementsPanel.AddActive(state, "Buttons", state == "Show");
        }
        result.rematchBtn = Button("RematchButton", panel.transform);
        result.rematchBtn.onClick.AddListener(result.AskForReMatch);
        result.acceptRematchBtn = Button("AcceptRematchButton", panel.transform);
        result.acceptRematchBtn.onClick.AddListener(result.AcceptRematch);
        // The accept button starts hidden beside the rematch button.
        result.acceptRematchBtn.gameObject.SetActive(false);
        result.shareBtn = Button("ShareButton", panel.transform);
        result.shareBtn.gameObject.SetActive(false);
        result.friendRequestBtn = Button("FriendRequestButton", panel.transform);
        result.friendRequestBtn.onClick.AddListener(result.FriendRequest);
        // The menu and league buttons are kept only as locals. The league button's RectTransform
        // is still used by the tutorial below.
        Button menu = Button("MenuButton", panel.transform);
        menu.onClick.AddListener(result.GoToMenu);
        Button league = Button("LeagueButton", panel.transform);
        league.onClick.AddListener(result.GoToLeague);
        result.radioItem = Ui("Radio", go.transform);
        ChatWindow(result.radioItem.transform, false);

        GameObject coinsRoot = Ui("CoinsRoot", go.transform);
        result.coinsAnimationParent = Ui("Coins", coinsRoot.transform).transform;
        // Both coin samples sit directly under the result object, not under CoinsRoot, where the
        // flying coins are parented.
        result.coinSmaple = UiCoinSample("CoinSample", go.transform);
        result.remathSampleCoin = UiCoinSample("RematchCoinSample", go.transform);
        // Ui makes a RectTransform object, so this GetComponent call finds one.
        result.winPanel = Ui("WinPanel", go.transform).GetComponent<RectTransform>();
        result.effectAnimator = Ui<Animator>("Effect", go.transform);
        result.coinLoopAudioSource = go.AddComponent<AudioSource>();
        result.rightCoin_Txt = Ui<Text>("RightCoin", go.transform);
        result.leftCoin_Txt = Ui<Text>("LeftCoin", go.transform);
        result.matchCoin_Txt = Text("MatchCoin", go.transform);
        result.extraTitle_Txt = Ui<Text>("ExtraTitle", go.transform);
        result.extraCoins_Txt = Ui<Text>("ExtraCoins", go.transform);
        TutorialItem tutorial = Ui<TutorialItem>("GoToLeagueTutorial", go.transform);
        tutorial.title = "GoToLeague";
        // The tutorial has one part: a tap on the league button.
        tutorial.parts = new System.Collections.Generic.List<TutorialItem.TutorialPart>
        {
            Part("GoToLeague", league.GetComponent<RectTransform>(), TutorialItem.IntractType.Tap)
        };
        result.GoToLeague_Tutorial = tutorial;

        // The walkie-talkie is a root object outside the canvas, with its own AudioSource.
        WalkieTalkie radio = Add<WalkieTalkie>("WalkieTalkie");
        radio.audioSource = radio.gameObject.AddComponent<AudioSource>();
    }

    /// <summary>The tournament screen: its back button returns to the main menu.</summary>
    static void BuildTournament()
    {
        GameObject canvas = Ui("UI", null);
        canvas.AddComponent<Canvas>();
        // The tournament screen holds only its script and a back button. Its back action is the
        // one listener wired here.
        TournamentUI tournament = Ui<TournamentUI>("Tournament", canvas.transform);
        Button("BackButton", tournament.transform).onClick.AddListener(tournament.Back);
    }
}
