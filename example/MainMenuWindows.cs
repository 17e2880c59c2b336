using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using static SceneKit;

/// <summary>
/// The MainMenu scene's windows (MainMenu.otherWindows, found by name: "Spin", "GemShop", "Profile",
/// "Messages", "Missions", "Setting") and the managers the menus reach through their statics (the
/// effects, the dialogs, the garage's tank carousel, the match requests). A window's script sits on the
/// window object, so clicks name it: "Spin.Spin", "GemShop.ShowGemShop", "Profile.DoneEdit",
/// "Setting.ToggleMusic", "ShopItem4.OnClick".
/// </summary>
public static partial class MenuScenes
{
    sealed class Windows
    {
        public WindowsOpener missions, setting;
    }

    static Windows BuildWindows(Transform canvas, MainMenu mainMenu, UpPanel upPanel)
    {
        Transform parent = UI("Windows", canvas).transform;
        var windows = new Windows();

        upPanel.uiSpin = BuildSpin(parent);
        mainMenu.otherWindows.Add(upPanel.uiSpin.window);
        mainMenu.otherWindows.Add(BuildGemShop(parent));
        ProfileUI profile = BuildProfile(parent);
        mainMenu.otherWindows.Add(profile.window);
        MessageManager messages = BuildMessages(parent);
        mainMenu.otherWindows.Add(messages.window);
        windows.missions = BuildMissions(parent);
        mainMenu.otherWindows.Add(windows.missions);
        windows.setting = BuildSetting(parent);
        mainMenu.otherWindows.Add(windows.setting);
        upPanel.setting.onClick.AddListener(() => windows.setting.Open());

        BuildRequestMatch(parent);
        BuildLeagueInfo(parent);
        BuildLevelUp(parent);
        BuildUpgradeMessageBox(parent);

        ManagersRefrenace managers = UI<ManagersRefrenace>("ManagersRefrenace", canvas);
        managers.upPanel = upPanel;
        managers.profileUI = profile;
        managers.messageManager = messages;

        BuildEffects(canvas, mainMenu, upPanel);
        return windows;
    }

    /// <summary>The daily wheel ("Spin"): ten slots P0..P9, each with an "icon" Image and a "Title" Text that FilGifts fills.</summary>
    static UISpin BuildSpin(Transform parent)
    {
        WindowsOpener window = Window("Spin", parent);
        UISpin spin = window.gameObject.AddComponent<UISpin>();
        spin.window = window;
        spin.slotListTransform = UI("slots", window.transform).transform;
        for (int i = 0; i < 10; i++)
        {
            GameObject slot = UI("P" + i, spin.slotListTransform);
            UI<Image>("icon", slot.transform);
            UI<Text>("Title", slot.transform);
        }
        spin.freeTimerText = UI<Text>("freeTimer", window.transform);
        // The wheel's two faces: the free spin's and the video spin's (Spin turns to it when no free spin is left).
        GameObject free = UI("FreeSide", window.transform, false);
        Text("label", free.transform, "Free spin!");
        GameObject video = UI("VideoSide", window.transform, false);
        Text("label", video.transform, "No free spin now: watch a video to spin");
        spin.freeActiveLayers = new[] { free };
        spin.premActiveLayers = new[] { video };
        return spin;
    }

    /// <summary>The shop ("GemShop"): a card per store item of the server (ShopItem0..ShopItem7, by index).</summary>
    static WindowsOpener BuildGemShop(Transform parent)
    {
        WindowsOpener window = Window("GemShop", parent);
        Shop shop = window.gameObject.AddComponent<Shop>();
        shop.window = window;
        shop.productScroll = Scroll("products", window.transform);
        shop.loadScreen = UI("loadScreen", window.transform, false);
        for (int i = 0; i < 8; i++)
        {
            ShopItemUI item = UI<ShopItemUI>("ShopItem" + i, shop.productScroll.content);
            item.gameObject.AddComponent<Button>();
            item.itemIndex = i;
            item.price_txt = Text("price", item.transform);
            item.value_txt = Text("value", item.transform);
        }
        return window;
    }

    /// <summary>
    /// The profile ("Profile"): the user card, the stats, the achievement slots, the avatar list and the
    /// elements ProfileUI turns on and off by name (Edit, SaveChange, RequestFrind, RequestMatch, UnFriend,
    /// Report, ShareProfile, AvatarList, Flag).
    /// </summary>
    static ProfileUI BuildProfile(Transform parent)
    {
        WindowsOpener window = Window("Profile", parent);
        Transform t = window.transform;
        ProfileUI profile = window.gameObject.AddComponent<ProfileUI>();
        profile.window = window;
        profile.elements = window.gameObject.AddComponent<ElementRefrence>();

        ProfileUserInfo user = UI<ProfileUserInfo>("UserInfo", t);
        user.gameObject.AddComponent<ElementRefrence>();
        user.userName = Text("userName", user.transform);
        user.coin = Text("coin", user.transform);
        user.gem = Text("gem", user.transform);
        user.level = Text("level", user.transform);
        user.xp = Text("xp", user.transform);
        user.matchBtn = Btn("matchBtn", user.transform);
        UI<RawImage>("TankIcon", UI("TankFrame", user.transform).transform);
        profile.userInfo = user;

        ProfileStatus status = UI<ProfileStatus>("Status", t);
        status.diagram = UI<Slider>("diagram", status.transform);
        profile.status = status;
        profile.newNickName = UI<InputField>("NewNickName", t);
        profile.LoadScreen = UI("LoadScreen", t, false);
        profile.editPanel = UI("EditPanel", t, false).GetComponent<RectTransform>();
        profile.likePanle = UI("LikePanel", t, false);
        profile.achivmentlistContent = UI("Achievements", t).GetComponent<RectTransform>();
        for (int i = 0; i < 5; i++)
        {
            ButtonLable slot = UI<ButtonLable>("Achievement" + i, profile.achivmentlistContent);
            slot.lableText = UI<Text>("lable", slot.transform);
        }
        // The buttons as the scene wired them: Edit opens the edit panel, its Save button and the avatar list.
        foreach (string element in new[] { "RequestFrind", "RequestMatch", "UnFriend", "Report", "ShareProfile" })
        {
            Btn(element, t).onClick.AddPersistentListener(profile, element == "UnFriend" ? "RemoveFriend" : element);
        }
        Button edit = Btn("Edit", t);
        Btn("SaveChange", t).onClick.AddPersistentListener(profile, "DoneEdit");
        UI<Image>("Flag", t);

        ProfileAvatarList avatars = UI<ProfileAvatarList>("AvatarList", t, false);
        foreach (GameObject shown in new[] { profile.editPanel.gameObject, t.Find("SaveChange").gameObject, avatars.gameObject })
        {
            edit.onClick.AddPersistentListener(shown, "SetActive", true);
        }
        avatars.avatarListScroll = Scroll("avatars", avatars.transform);
        profile.avatarListContent = avatars.avatarListScroll.content;
        AvatarListItem item = UI<AvatarListItem>("AvatarItem", avatars.transform, false);
        item.gameObject.AddComponent<Button>();
        avatars.avatarItem_ref = item;
        return profile;
    }

    /// <summary>The inbox ("Messages"): the message row template (its buttons leftButton / rightButton, its gift's
    /// giftIcon) and the list.</summary>
    static MessageManager BuildMessages(Transform parent)
    {
        WindowsOpener window = Window("Messages", parent);
        MessageManager messages = window.gameObject.AddComponent<MessageManager>();
        messages.window = window;
        messages.messageScroll = Scroll("list", window.transform);
        messages.emptyMessageAlert = UI("emptyMessageAlert", window.transform);
        messages.supportMessageinput = UI<InputField>("supportMessage", window.transform);
        GameObject row = UI("MessageRow", window.transform, false);
        row.AddComponent<CanvasGroup>();
        MessageUISlot slot = row.AddComponent<MessageUISlot>();
        slot.canvasGroup = row.GetComponent<CanvasGroup>();
        slot.message = Text("message", row.transform);
        slot.userName = Text("userName", row.transform);
        slot.leftButton = UI<CustomButton>("leftButton", row.transform);
        slot.rightButton = UI<CustomButton>("rightButton", row.transform);
        slot.giftValue = Text("giftValue", row.transform);
        // An unread gift shows its icon; pressing it collects the gift.
        slot.giftIcon = UI<Image>("giftIcon", row.transform);
        slot.giftIcon.gameObject.AddComponent<Button>().onClick.AddPersistentListener(slot, "CollectGift");
        messages.messageSlotRef = slot;
        return messages;
    }

    /// <summary>The missions ("Missions"): the row template (collectButton) and the list.</summary>
    static WindowsOpener BuildMissions(Transform parent)
    {
        WindowsOpener window = Window("Missions", parent);
        MissionAndPrizeUI missions = window.gameObject.AddComponent<MissionAndPrizeUI>();
        missions.missionScrollList = Scroll("list", window.transform);
        MissionSlotUI row = UI<MissionSlotUI>("MissionRow", window.transform, false);
        row.backGround = row.gameObject.AddComponent<Image>();
        row.title = Text("title", row.transform);
        row.desc = Text("desc", row.transform);
        row.progressPersent = Text("progress", row.transform);
        row.rewardValue = Text("reward", row.transform);
        row.collectButton = Btn("collectButton", row.transform);
        row.collectButton.onClick.AddPersistentListener(row, "Collect");
        row.tick = UI("tick", row.transform, false);
        row.coinIcon = UI("coinIcon", row.transform, false);
        row.gemIcon = UI("gemIcon", row.transform, false);
        missions.refSlot = row;
        return window;
    }

    /// <summary>The settings ("Setting"): music and sound buttons, the account rows (each button in its own row) and the version.</summary>
    static WindowsOpener BuildSetting(Transform parent)
    {
        WindowsOpener window = Window("Setting", parent);
        Transform t = window.transform;
        SettingUI setting = window.gameObject.AddComponent<SettingUI>();
        setting.scroll = UI<ScrollRect>("scroll", t);
        setting.musicButton = Btn("musicButton", t, setting.ToggleMusic);
        setting.audioFxButton = Btn("audioFxButton", t, setting.ToggleAudioFx);
        setting.activeColor = Color.green;
        setting.deActiveColor = Color.gray;
        setting.versionText = Text("version", t);
        setting.googleButton = Row<CustomButton>("googleButton", t);
        setting.gameCenterButton = Row<CustomButton>("gameCenterButton", t);
        setting.onlineStatusButton = Row<CustomButton>("onlineStatusButton", t);
        setting.faceBookButton = Row<CustomButton>("faceBookButton", t);
        setting.uniqueIdButton = Row<CustomButton>("uniqueIdButton", t);
        return window;
    }

    static T Row<T>(string name, Transform parent) where T : Component
    {
        return UI<T>(name, UI(name + "Row", parent).transform);
    }

    /// <summary>The match request window ("RequestMatch", RequestMatchManager.requestMenu): a slot per league with its unlock level.</summary>
    static void BuildRequestMatch(Transform parent)
    {
        RequestMatchManager manager = UI<RequestMatchManager>("RequestMatchManager", parent);
        WindowsOpener window = Window("RequestMatch", manager.transform);
        manager.requestMenu = window;
        manager.selectLeague_Panel = UI("selectLeague", window.transform);
        manager.sendDone_Panel = UI("sendDone", window.transform, false);
        manager.doneMessage_txt = Text("doneMessage", manager.sendDone_Panel.transform);
        manager.leagueList = Scroll("leagues", manager.selectLeague_Panel.transform);
        for (int i = 0; i < LeagueNames.Length; i++)
        {
            LeagueUISlot slot = UI<LeagueUISlot>("Request_" + LeagueNames[i], manager.leagueList.content);
            slot.leagueName = (LeagueName)System.Enum.Parse(typeof(LeagueName), LeagueNames[i]);
            slot.unlockLevel = 1 + 3 * i;
            slot.button = slot.gameObject.AddComponent<Button>();
            slot.nameText = Text("name", slot.transform);
            slot.coinText = Text("coins", slot.transform);
            slot.lockIcon = UI("lockIcon", slot.transform, false);
            slot.canvasGroup = slot.gameObject.AddComponent<CanvasGroup>();
        }
    }

    /// <summary>The leaderboard leagues window; LeagueInfoWindow sits on an object that stays on.</summary>
    static void BuildLeagueInfo(Transform parent)
    {
        LeagueInfoWindow info = UI<LeagueInfoWindow>("LeagueInfoWindow", parent);
        info.window = Window("LeagueInfo", info.transform);
        info.leaguesText = Text("leagues", info.window.transform);
    }

    static void BuildLevelUp(Transform parent)
    {
        LevelUpMessageBox box = UI<LevelUpMessageBox>("LevelUpMessageBox", parent);
        box.levelUpWindow = Window("LevelUp", box.transform);
        box.levelNumber = Text("levelNumber", box.levelUpWindow.transform);
        box.UIParent = box.levelUpWindow.GetComponent<Animator>();
    }

    /// <summary>
    /// The buy / upgrade dialog of the garage, the avatars and the match requests ("UpgradeWindow"): its
    /// buttons are UpgradeBuy (coins), UpgradeBuyGem (gems), UpgradeVideo (an ad) and UpgradeClose.
    /// </summary>
    static void BuildUpgradeMessageBox(Transform parent)
    {
        UpgradeMessageBox box = UI<UpgradeMessageBox>("UpgradeMessageBox", parent);
        WindowsOpener window = Window("UpgradeWindow", box.transform);
        Transform t = window.transform;
        box.upgradeWindow = window;
        box.title = Text("title", t);
        box.description = Text("description", t);
        box.closeBtn = Btn("UpgradeClose", t);
        box.closeBtn.onClick.AddPersistentListener(box, "Hide");
        box.buyBtn = UI<CustomButton>("UpgradeBuy", t);
        box.buyGemBtn = UI<CustomButton>("UpgradeBuyGem", t);
        box.videoBtn = Btn("UpgradeVideo", t);
        box.icon = UI<Image>("icon", t);
        box.tankIcon = UI<RawImage>("tankIcon", UI("TankIconFrame", t, false).transform);
        box.xpParent = UI("xp", t);
        box.xpValue = Text("xpValue", box.xpParent.transform);
        box.xpLable = Text("xpLable", box.xpParent.transform);
        ThemeSelectorUI themes = UI<ThemeSelectorUI>("themeSelector", t, false);
        themes.themeListScroll = themes.gameObject.AddComponent<ScrollRect>();
        themes.themeListScroll.content = UI("content", themes.transform).GetComponent<RectTransform>();
        themes.themeSlot_ref = UI<ThemeSlotUI>("themeSlot", themes.transform, false);
        themes.themeSlot_ref.gameObject.AddComponent<Button>();
        box.themeSelector = themes;
        box.bulletPropertiesPanel = UI("bulletProperties", t, false).GetComponent<RectTransform>();
        GameObject property = UI("property", t, false);
        property.AddComponent<Animator>().AddState("Idle", 0f);
        box.propertiesSlot = property.AddComponent<BulletPropertiesUISlot>();
    }

    /// <summary>
    /// The managers the menus reach by their statics: the collect effects, the flying coins and gems, the
    /// 3D tank carousel (the garage's and the profile's) and the profile's tank view.
    /// </summary>
    static void BuildEffects(Transform root, MainMenu mainMenu, UpPanel upPanel)
    {
        UICollectEffect collectEffect = UI<UICollectEffect>("UICollectEffect", root);
        collectEffect.rootEffect = UI("root", collectEffect.transform).GetComponent<RectTransform>();
        collectEffect.collectGiftEffectAnimator = collectEffect.gameObject.AddComponent<Animator>();
        collectEffect.collectGiftEffectAnimator.AddState("Idle", 0f);

        UIBulletEffects bulletEffects = UI<UIBulletEffects>("UIBulletEffects", root);
        bulletEffects.rootEffect = UI("root", bulletEffects.transform).GetComponent<RectTransform>();
        bulletEffects.animator = bulletEffects.gameObject.AddComponent<Animator>();
        bulletEffects.animator.AddState("Idle", 0f);

        UIResourceCollectManager collect = UI<UIResourceCollectManager>("UIResourceCollectManager", root);
        collect.coinTarget = upPanel.coin.transform;
        collect.gemTarget = upPanel.gem.transform;
        collect.coinSample = ResourcePoint("coinSample", collect);
        collect.gemSample = ResourcePoint("gemSample", collect);

        mainMenu.rootScene.AddComponent<GarageTankeUpgradeEffect>();
        UIGameTanks tanks = Obj("UIGameTanks").AddComponent<UIGameTanks>();
        tanks.cam = Obj("GarageCamera", tanks.transform).AddComponent<Camera>();
        tanks.leftTank = None<TankController>();
        tanks.midTank = None<TankController>();
        tanks.rightRank = None<TankController>();
        UIProfileTankManager profileTank = Obj("UIProfileTankManager").AddComponent<UIProfileTankManager>();
        profileTank.cam = Obj("ProfileCamera", profileTank.transform).AddComponent<Camera>();
    }

    /// <summary>A flying coin or gem icon (a template, off): its clips end in Move and, once "end" is set, End.</summary>
    static UIResourcePoint ResourcePoint(string name, UIResourceCollectManager manager)
    {
        GameObject go = UI(name, manager.transform, false);
        Animator animator = go.AddComponent<Animator>();
        animator.AddState("Appear", 0.2f, "Move");
        animator.AddState("Hit", 0.2f, "End");
        animator.AddBool("end", true, "Hit");
        UIResourcePoint point = go.AddComponent<UIResourcePoint>();
        point.manager = manager;
        point.animator = animator;
        return point;
    }
}
