using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// The battle scene "level_OldDesert": the managers, the level's ground (the road the tanks drive and shells land
/// on, the destructible hill between the tanks, their move limits), the banks, the sky paths, the camera rig and
/// the battle UI the scripts read.
/// </summary>
public static partial class BattleScenes
{
    // The level in world units: flat desert from x -80 to 80 at about y 0, the hill (peak HillTop at x 0) spans
    // -HillHalf..HillHalf; the left tank drives in -45..-14, the right one in 14..45.
    const float HillHalf = 12f, HillTop = 9f;

    static float HillHeight(float x) => Mathf.Abs(x) >= HillHalf ? 0f : HillTop * (1f - (x / HillHalf) * (x / HillHalf));

    static void BuildOldDesert()
    {
        GameManager manager = Add<GameManager>("GameManager");
        manager.isMenu = false;
        manager.damageCircle_perfab = SceneKit.None<GameObject>();

        // ---- the ground
        Transform level = Go("Level").transform;
        var roadXY = new List<float>();
        for (float x = -80f; x <= 80f; x += 4f) { roadXY.Add(x); roadXY.Add(0f); }
        PatchCurve road = Way("MainWay", level, roadXY.ToArray());
        // The road's height varies per match seed between these two ways (MainRoad.Start).
        PatchCurve wayA = Way("RefWayA", level, -80, 0, 80, 0);
        PatchCurve wayB = Way("RefWayB", level, -80, 1.5f, -40, 2.5f, -20, 0.8f, 0, 0.5f, 20, 0.8f, 40, 2.5f, 80, 1.5f);
        MainRoad mainRoad = road.gameObject.AddComponent<MainRoad>();
        mainRoad.patch = road;
        mainRoad.refWayA = wayA;
        mainRoad.refWayB = wayB;
        mainRoad.listPoints = new List<Transform>();
        foreach (Transform node in road.transform) mainRoad.listPoints.Add(node);
        // A blast lowers the road under it: fully at the centre, nothing at the blast radius.
        mainRoad.groudCurve = Curve(0, 1f, 0.5f, 0.6f, 1, 0f);

        var mountXY = new List<float>();
        for (float x = -80f; x <= 80f; x += 2f) { mountXY.Add(x); mountXY.Add(HillHeight(x)); }
        PatchCurve mountWay = Way("MountWay", level, mountXY.ToArray());
        AdvanceCanvas hill = Hill(level);
        Transform headHill = Go("HeadHill", level, 0f, HillTop).transform;

        Transform groundRoot = Go("GroundDeform", level).transform;
        GroundMesh(groundRoot);

        manager.mainWay = road;
        manager.mountColliderWay = mountWay;
        manager.hillAdvanceCanvas = hill;
        manager.headHill = headHill;
        manager.downLimitTransform = Go("DownLimit", level, 0f, -6f).transform;
        manager.mainLayerTransform = Go("MainLayer", level).transform;
        manager.envRootRev = Go("Environment", level).transform;

        // ---- the referee, the level's places and the aim input
        GameReferee referee = Add<GameReferee>("GameReferee");
        referee.groundDeformRoot = groundRoot;
        // The big bank sits on the hill top, the small one high above it (a lob's target).
        referee.bigBank = Bank("BigBank", level, 0f, HillTop + 1.6f, 2.4f, 1.6f);
        referee.smallBank = Bank("SmallBank", level, 0f, HillTop + 15f, 1.6f, 1.2f);

        GameResourceManager places = Add<GameResourceManager>("GameResourceManager");
        places.tankMoveLeft_LimLeft = Go("tankMoveLeft_LimLeft", level, -45f, 0f).transform;
        places.tankMoveLeft_LimRight = Go("tankMoveLeft_LimRight", level, -14f, 0f).transform;
        places.tankMoveRight_LimLeft = Go("tankMoveRight_LimLeft", level, 14f, 0f).transform;
        places.tankMoveRight_LimRight = Go("tankMoveRight_LimRight", level, 45f, 0f).transform;
        places.baloon_l_l = Go("baloon_l_l", level, -32f, 15f).transform;
        places.baloon_l_r = Go("baloon_l_r", level, -18f, 17f).transform;
        places.baloon_r_l = Go("baloon_r_l", level, 18f, 17f).transform;
        places.baloon_r_r = Go("baloon_r_r", level, 32f, 15f).transform;
        places.skyWay_1 = Way("SkyWay_1", level, -70, 24, -35, 26, 0, 23, 35, 26, 70, 24);
        places.gCoinPerfab = CoinPrefab();
        places.perfab_TankShield = ShieldPrefabs()[0].gameObject;

        FireController fire = Add<FireController>("FireController");
        fire.shooting = Add<Shooting>("Shooting", fire.transform);
        fire.curveViewer_perfab = CurveViewer();

        // ---- the camera rig: GameCamera follows the controller's point (both tanks in view) with its effects
        Transform center = Go("CenterGame", level).transform;
        GameCamera cam = Add<GameCamera>("GameCamera", null, 0f, 8f);
        cam.transform.localPosition = new Vector3(0f, 8f, -60f);
        cam.offsetCamTransform = Go("Offset", cam.transform).transform;
        cam.fireBackTransform = Go("FireBack", cam.offsetCamTransform).transform;
        cam.shakeTransform = Go("Shake", cam.fireBackTransform).transform;
        cam.mainCam = Add<Camera>("MainCamera", cam.shakeTransform);
        cam.mainCam.fieldOfView = 40f;
        cam.CenterGame = center;
        GameObject camController = Go("GameCameraController", null, 0f, 8f, -60f);
        Camera fakeCam = camController.AddComponent<Camera>();
        fakeCam.fieldOfView = 40f;
        camController.AddComponent<GameCameraCntroller>();
        CameraPoint point = camController.AddComponent<CameraPoint>();
        point.fakeCam = fakeCam;
        point.autoSet = true;
        point.speed = 0.03f;
        manager.gameCamraController = point;

        BattleUi(referee);

        WalkieTalkie radio = Add<WalkieTalkie>("WalkieTalkie");
        radio.audioSource = radio.gameObject.AddComponent<AudioSource>();
        UIGameTanks tanks = Add<UIGameTanks>("UIGameTanks", null, 0f, -200f);
        tanks.cam = Add<Camera>("cam", tanks.transform);
    }

    /// <summary>The destructible hill: a quad whose texture's alpha is the solid rock (4 pixels a unit); shells
    /// carve it (AdvanceCanvas) and the "Mount" hit is where the line meets an opaque pixel.</summary>
    static AdvanceCanvas Hill(Transform level)
    {
        const int width = 112, height = 48;
        const float w = 28f, h = 12f, cy = 4f;
        GameObject go = Go("Hill", level, 0f, cy);
        go.transform.localScale = new Vector3(w, h, 1f);
        var texture = new Texture2D(width, height) { name = "hill" };
        for (int i = 0; i < width; i++)
            for (int j = 0; j < height; j++)
            {
                float x = ((i + 0.5f) / width - 0.5f) * w, y = ((j + 0.5f) / height - 0.5f) * h + cy;
                texture.SetPixel(i, j, y <= HillHeight(x) ? new Color(0.8f, 0.6f, 0.4f, 1f) : new Color(0f, 0f, 0f, 0f));
            }
        texture.Apply();
        MeshFilter filter = go.AddComponent<MeshFilter>();
        filter.sharedMesh = new Mesh
        {
            name = "hillQuad",
            vertices = new[] { new Vector3(-0.5f, -0.5f, 0f), new Vector3(0.5f, -0.5f, 0f), new Vector3(-0.5f, 0.5f, 0f), new Vector3(0.5f, 0.5f, 0f) },
            triangles = new[] { 0, 2, 1, 2, 3, 1 }
        };
        go.AddComponent<MeshRenderer>();
        AdvanceCanvas canvas = go.AddComponent<AdvanceCanvas>();
        canvas.maintex2D = texture;
        canvas.damageScale = 1f;
        return canvas;
    }

    /// <summary>The ground's visible strip, conformed to the road (its local z is the height: the object is turned
    /// so that local z points up).</summary>
    static void GroundMesh(Transform root)
    {
        GameObject go = Go("GroundMesh", root);
        go.transform.localEulerAngles = new Vector3(-90f, 0f, 0f);
        var vertices = new List<Vector3>();
        var triangles = new List<int>();
        for (int i = 0; i <= 40; i++)
        {
            float x = -80f + 4f * i;
            vertices.Add(new Vector3(x, 0f, 0f));
            vertices.Add(new Vector3(x, 0f, -8f));
            if (i > 0)
            {
                int a = 2 * i - 2;
                triangles.AddRange(new[] { a, a + 2, a + 1, a + 1, a + 2, a + 3 });
            }
        }
        var mesh = new Mesh { name = "ground" };
        mesh.SetVertices(vertices);
        mesh.SetTriangles(triangles, 0);
        go.AddComponent<MeshFilter>().sharedMesh = mesh;
        go.AddComponent<MeshRenderer>();
        GroundMeshDeformer deformer = go.AddComponent<GroundMeshDeformer>();
        deformer.uvScale = 0.1f;
        deformer.gnerateCollider = false;
    }

    /// <summary>A coin bank: a box tagged BigBank / SmallBank (a hit pays out what it holds), with its fill stages.</summary>
    static Bank Bank(string name, Transform level, float x, float y, float w, float h)
    {
        GameObject go = Go(name, level, x, y);
        Box(go, name, w, h);
        go.AddComponent<Animator>();
        Bank bank = go.AddComponent<Bank>();
        bank._render = go.AddComponent<SpriteRenderer>();
        bank.textures = Sprites(4);
        bank.text = Add<TextMeshPro>("coins", go.transform, 0f, h);
        bank.hintObject = Go("hint", go.transform);
        bank.hintObject.SetActive(false);
        return bank;
    }

    // ---------------------------------------------------------------- the battle UI

    static void BattleUi(GameReferee referee)
    {
        GameObject canvas = Ui("UI", null);
        canvas.AddComponent<Canvas>();
        UIManager ui = canvas.AddComponent<UIManager>();
        ui.player_left = Player("PlayerLeft", canvas.transform, false);
        ui.Player_right = Player("PlayerRight", canvas.transform, false);
        ui.winAnimation = Ui<Animator>("WinUI", canvas.transform);
        ui.winAnimation.AddState("Idle", 1f);
        ui.winAnimation.AddState("win", 2f, null, "Idle");
        WinUI win = ui.winAnimation.gameObject.AddComponent<WinUI>();
        win.effectUI = Ui<RawImage>("effect", win.transform);
        ui.fastTurnScreenEffectAnimator = Ui<Animator>("FastTurnEffect", canvas.transform);
        ui.InternetAlert = Ui("InternetAlert", canvas.transform).transform;
        Ui<Text>("Text", ui.InternetAlert);
        ui.InternetAlert.gameObject.SetActive(false);

        // The control panel: the revolver of eight ammo slots, fire, move, radio and leave.
        GameObject panelGo = Ui("ControlPanel", canvas.transform);
        panelGo.AddComponent<Animator>();
        ControlPanel panel = panelGo.AddComponent<ControlPanel>();
        panel.revolver = Revolver(panelGo.transform);
        panel.fireBtn = Button("FireButton", panelGo.transform);
        panel.fireBtn.onClick.AddListener(panel.Fire);
        panel.moveSlider = Ui<Slider>("MoveSlider", panelGo.transform);
        panel.moveSlider.minValue = -1f;
        panel.moveSlider.maxValue = 1f;
        // Letting go of the move slider springs it back to the middle: the tank stops.
        SceneKit.Trigger(panel.moveSlider.gameObject, EventTriggerType.PointerUp, panel.moveSlider, "set_value", 0f);
        panel.radioBtn = Button("RadioButton", panelGo.transform);
        panel.radioBtn.gameObject.AddComponent<Animator>();
        panel.leaveBtn = Button("LeaveButton", panelGo.transform);
        panel.leaveBtn.onClick.AddListener(ui.Leave);
        // Over the panel while it is closed (the other's turn): it takes the finger from the panel's controls.
        panel.disableScreen = Ui("DisableScreen", panelGo.transform);
        panel.disableScreen.AddComponent<Image>();
        RectTransform cover = panel.disableScreen.GetComponent<RectTransform>();
        cover.anchorMin = Vector2.zero;
        cover.anchorMax = Vector2.one;
        ui.controlPanel = panel;
        ui.moveSlider = panel.moveSlider;

        UI_FireController aim = Ui<UI_FireController>("FireInfo", canvas.transform);
        aim.root = aim.GetComponent<RectTransform>();
        aim.localTransfom = Ui("local", aim.transform).GetComponent<RectTransform>();
        aim.canvasGroup = aim.gameObject.AddComponent<CanvasGroup>();
        aim.power_Text = Text("power", aim.localTransfom);
        aim.angle_Text = Text("angle", aim.localTransfom);

        Ui<HUD>("HUD", canvas.transform);
        ChatWindow(canvas.transform, true);

        UI_DamageNumberManager numbers = Ui<UI_DamageNumberManager>("DamageNumbers", canvas.transform);
        numbers.perfabSample = Ui("DamageNumber", numbers.transform);
        Text("Text", numbers.perfabSample.transform);
        numbers.perfabSample.SetActive(false);
        Ui<UI_HUDLocatorManager>("HudLocators", canvas.transform).perfabSample = LocatorSample();
        UICoinMovementManager coins = Ui<UICoinMovementManager>("CoinMovement", canvas.transform);
        coins.leftRect = ui.player_left.coin.rectTransform;
        coins.rightRect = ui.Player_right.coin.rectTransform;
        coins.sample = CoinMovementSample();
        Ui<FadeScreen>("FadeScreen", canvas.transform);

        // The training tutorials' on-screen parts (GameReferee names them).
        TutorialItem tutorial = Ui<TutorialItem>("InGameTutorial", canvas.transform);
        tutorial.title = "InGameTutorial";
        tutorial.parts = new List<TutorialItem.TutorialPart>
        {
            Part("SelectHeavyBullet", panel.revolver.slots[6].GetComponent<RectTransform>(), TutorialItem.IntractType.Tap),
            Part("Revolver_SwipLeft", panel.revolver.GetComponent<RectTransform>(), TutorialItem.IntractType.SwipLeft),
            Part("TapToFire", panel.fireBtn.GetComponent<RectTransform>(), TutorialItem.IntractType.Tap),
        };
        referee.uiTutorial = tutorial;
    }

    static TutorialItem.TutorialPart Part(string name, RectTransform target, TutorialItem.IntractType type) =>
        new TutorialItem.TutorialPart { name = name, targetRect = target, intractType = type };

    /// <summary>The ammo wheel: slot i sits at i × 45 degrees (light 0, free 1, drill 2, shield 3, drone 4, air
    /// force 5, heavy 6, medium 7); a turn snaps with a small overshoot; the open slot's Fire button fires a
    /// power-up ("Slot3/Fire.onClick" fires the shield). The garage shows the same wheel.</summary>
    public static Revolver Revolver(Transform parent)
    {
        GameObject go = Ui("Revolver", parent);
        go.AddComponent<CanvasGroup>();
        Revolver revolver = go.AddComponent<Revolver>();
        revolver.endEffectCurve = Curve(0, 0f, 0.25f, 6f, 0.6f, -2f, 1, 0f);
        revolver.slots = new Slot[8];
        for (int i = 0; i < 8; i++)
        {
            Slot slot = Ui<Slot>("Slot" + i, go.transform);
            slot.transform.localEulerAngles = new Vector3(0f, 0f, -45f * i);
            slot.image = slot.gameObject.AddComponent<Image>();
            slot.lable = Ui<Text>("Lable", slot.transform);
            slot.gameObject.AddComponent<Button>().targetGraphic = slot.image;
            // An open slot shows its Fire button: a power-up is fired from its slot (Slot.Fire).
            Button fire = Button("Fire", slot.transform);
            fire.onClick.AddPersistentListener(slot, "Fire");
            fire.gameObject.SetActive(false);
            slot.amount = 3;
            revolver.slots[i] = slot;
        }
        revolver.rollSound = new AudioClip { name = "roll" };
        SceneKit.Trigger(go, EventTriggerType.BeginDrag, revolver, "OnDragBegin");
        SceneKit.Trigger(go, EventTriggerType.Drag, revolver, "OnDrag");
        SceneKit.Trigger(go, EventTriggerType.EndDrag, revolver, "OnDragEnd");
        return revolver;
    }

    /// <summary>The radio and chat window (ChatUI): chat stickers, hold-to-talk, mute.</summary>
    static ChatUI ChatWindow(Transform parent, bool inGame)
    {
        GameObject go = Ui("ChatUI", parent);
        go.AddComponent<CanvasGroup>();
        ChatUI chat = go.AddComponent<ChatUI>();
        chat.inGame = inGame;
        chat.radio_Btn = Button("radio", go.transform);
        chat.radio_Btn.gameObject.AddComponent<Animator>();
        chat.radio_Btn.onClick.AddPersistentListener(chat, "ToggleChatWindow");
        chat.record_Button = Button("record", go.transform);
        SceneKit.Trigger(chat.record_Button.gameObject, EventTriggerType.PointerDown, chat, "OnPressRecord");
        SceneKit.Trigger(chat.record_Button.gameObject, EventTriggerType.PointerUp, chat, "OnrReleaseRecord");
        chat.record_Button_Area = Ui<Image>("recordArea", go.transform);
        chat.recordTimer_Slider = Ui<Slider>("recordTimer", go.transform);
        chat.radioLed = Ui<Image>("led", go.transform);
        chat.recordLable = Ui<Text>("recordLable", go.transform);
        chat.muteButton = Button("mute", go.transform);
        chat.muteButton.onClick.AddPersistentListener(chat, "ToggleMute");
        chat.contentList = Ui("content", go.transform).transform;
        Button sample = Button("chatSample", chat.contentList);
        Text("Text", sample.transform);
        chat.chatSample = sample.gameObject;
        return chat;
    }

    /// <summary>A player's card (UserInfo): name, level, flag, avatar, the coin bars, the turn timer, the last shot,
    /// the chat bubble, the win progress and the turn banner.</summary>
    static UserInfo Player(string name, Transform parent, bool withRandom)
    {
        GameObject go = Ui(name, parent);
        UserInfo info = go.AddComponent<UserInfo>();
        info.avatar = Ui<Image>("Avatar", go.transform);
        info.name = Text("Name", go.transform);
        info.coin = Text("Coin", go.transform);
        info.gem = Ui<Text>("Gem", go.transform);
        info.levelIcon = Ui<Image>("LevelIcon", go.transform);
        info.level = Text("Level", go.transform);
        info.flag = Ui<Image>("Flag", go.transform);
        info.timerSlider = Slider("Timer", go.transform);
        info.timerAnimator = info.timerSlider.gameObject.AddComponent<Animator>();
        info.coinSlider = Slider("CoinSlider", go.transform);
        info.coinEffectSlider = Slider("CoinEffectSlider", go.transform);
        info.extraCoinSlider = Slider("ExtraCoinSlider", go.transform);
        GameObject fireInfo = Ui("LastFireInfo", go.transform);
        fireInfo.AddComponent<Animator>();
        Text("AngleValue", fireInfo.transform);
        Text("PowerValue", fireInfo.transform);
        info.lastFireInfo = fireInfo.GetComponent<RectTransform>();
        info.messagebox = Ui("MessageBox", go.transform);
        info.messagebox.AddComponent<Animator>();
        Ui<Image>("BackGr", info.messagebox.transform);
        Text("Message", info.messagebox.transform);
        ProgressBar wins = Ui<ProgressBar>("WinProgress", go.transform);
        wins.fillElements = new Image[7];
        for (int i = 0; i < 7; i++) wins.fillElements[i] = Ui<Image>("fill" + i, wins.transform);
        wins.completeMark = Ui<Image>("complete", wins.transform);
        info.winnProgress = wins;
        UITurnCounter turn = Ui<UITurnCounter>("TurnInfo", go.transform);
        turn.gameObject.AddComponent<Animator>();
        turn.turnCountText = Text("TurnCount", turn.transform);
        turn.renderer1 = Ui<Image>("renderer1", turn.transform);
        turn.renderer2 = Ui<Image>("renderer2", turn.transform);
        info.uiTurnInfo = turn;
        Ui("Email", go.transform).AddComponent<Text>();
        if (withRandom) Ui("Random", go.transform);
        return info;
    }
}
