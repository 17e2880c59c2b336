/*
 * Builds, in code, the menu prefabs that are later loaded by name. RegisterPrefabs maps each name
 * to a factory method, and each factory creates one object, adds its script and fills in values.
 * The ShareResource factory first takes the shared ammo asset and battle fields from BattleScenes,
 * then adds the wheel gifts, level curves, sprite lists, tips and achievements. The helpers
 * SpinGift, Achivment, Group and Step shorten repeated entries: Achivment hangs a hidden UI
 * template under the ShareResource object, and Group appends a shared drag-and-fire step to each
 * group.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using static SceneKit;

/// <summary>
/// The prefabs the menus load by name (Resources.Load): ShareResource, AudioManager, AvatarManager,
/// FlagResurces, AdsManager and TutorialManager. Only the authored values the rules read are set.
/// </summary>
public static partial class MenuScenes
{
    /// <summary>
    /// Registers the factory methods themselves, not built objects; each name must match the string
    /// the menus pass to Resources.Load, including the spelling FlagResurces.
    /// </summary>
    static void RegisterPrefabs()
    {
        Resources.AddPrefab("ShareResource", ShareResourcePrefab);
        Resources.AddPrefab("AudioManager", AudioManagerPrefab);
        Resources.AddPrefab("AvatarManager", AvatarManagerPrefab);
        Resources.AddPrefab("FlagResurces", FlagResurcesPrefab);
        Resources.AddPrefab("AdsManager", AdsManagerPrefab);
        Resources.AddPrefab("TutorialManager", TutorialManagerPrefab);
    }

    static Object ShareResourcePrefab()
    {
        GameObject go = Obj("ShareResource");
        ShareResource share = go.AddComponent<ShareResource>();
        share.Singletons = new List<ScriptableObject> { BattleScenes.AmmoManagerAsset() };
        // BattleScenes fills the battle-side fields of the same component; everything below sets
        // only the menu-side values.
        BattleScenes.SetShareResourceFields(share);

        // Timers of the daily wheel and the video ads: a free spin every 8 hours, the ad count renews daily.
        share.freeSpinTimer = new CustomTime(0, 8, 0, 0);
        share.adsSpinTimer = new CustomTime(1, 0, 0, 0);
        // The gift timer uses the same one-day span as the ad timer above.
        share.giftTimer = new CustomTime(1, 0, 0, 0);
        // The 1000-coin entry has chance 0; the two power-ups pass a minimum level (3 and 5),
        // while every other gift keeps SpinGift's default of -1.
        share.free_spinGifts = new List<SpinGiftClass>
        {
            SpinGift("100 Coins", 6, GiftType.Coin, "100"),
            SpinGift("200 Coins", 4, GiftType.Coin, "200"),
            SpinGift("500 Coins", 2, GiftType.Coin, "500"),
            SpinGift("1000 Coins", 0, GiftType.Coin, "1000"),
            SpinGift("2 Gems", 3, GiftType.Gem, "2"),
            SpinGift("5 Gems", 1, GiftType.Gem, "5"),
            SpinGift("Shield", 1, GiftType.PowerUp, "Shield", 3),
            SpinGift("Drone", 1, GiftType.PowerUp, "Drone", 5),
        };

        // Level colours: levels 0..99 spread over these.
        share.levelColors = new[] { new Color(0.6f, 0.6f, 0.6f), Color.green, Color.blue, Color.yellow, Color.red };

        // Armour allowed by level (armour a from level 2a-1) and the level each defence step opens at (d at level 2d).
        share.defenceIcon = BattleScenes.AmmoIcon("Defence");
        share.levelToMaxArmor = new AnimationCurve();
        share.defenceOpenLevel = new AnimationCurve();
        // Steps 1..20 give keys at odd levels 1..39 for armour and even levels 2..40 for defence;
        // for example, step 3 adds armour key (5, 3) and defence key (6, 3).
        for (int step = 1; step <= 20; step++)
        {
            share.levelToMaxArmor.AddKey(2 * step - 1, step);
            share.defenceOpenLevel.AddKey(2 * step, step);
        }

        // Each entry's name and its sprite's name are the same key, for example a sticker named
        // "sad" holding a sprite named "sad".
        share.stickers = new List<ResurceSprite>();
        foreach (string key in new[] { "exit", "iknowyou", "lovecoin", "lovegem", "report", "sad", "win" })
        {
            share.stickers.Add(new ResurceSprite { name = key, sprite = new Sprite { name = key } });
        }
        share.attributeIcons = new List<ResurceSprite>();
        foreach (string key in new[] { "special", "Speed", "Damage", "AreaDamage", "Angle" })
        {
            share.attributeIcons.Add(new ResurceSprite { name = key, sprite = new Sprite { name = key } });
        }
        share.colorGroup = new List<ColorStyle>
        {
            new ColorStyle { name = "alert", color = Color.red },
            new ColorStyle { name = "muted", color = Color.gray },
            new ColorStyle { name = "success", color = Color.green },
        };

        // The tips the matchmaking screen shows.
        share.tips = new List<Tip>
        {
            new Tip { en_text = "Upgrade your armour to unlock heavier bullets." },
            new Tip { en_text = "A perfect shot gives extra coins." },
            new Tip { en_text = "Hide behind the hill when your opponent aims." },
            new Tip { en_text = "Shoot the balloon for a gift." },
        };

        // The achievements the missions give (MissionManager names ids 1..5).
        share.achivments = new List<AchivmentDataClass>
        {
            Achivment(go, 1, "Veteran", "Reached level 10"),
            Achivment(go, 2, "Champion", "Reached the sixth league"),
            Achivment(go, 3, "Conqueror", "Won 50 matches"),
            Achivment(go, 4, "7 Victories", "Won 7 rounds of one match"),
            Achivment(go, 5, "Mountain Sniper", "Made 3 perfect shots far under the hilltop"),
        };
        return go;
    }

    /// <summary>
    /// Wraps type and data into a Gift; data is the amount as text for coins and gems, and the
    /// power-up's name for power-ups.
    /// </summary>
    static SpinGiftClass SpinGift(string title, float chance, GiftType type, string data, int minLevel = -1)
    {
        return new SpinGiftClass { title_en = title, chance = chance, gift = new Gift(type, data), minLevel = minLevel };
    }

    static AchivmentDataClass Achivment(GameObject owner, int id, string title, string comment)
    {
        // The template is created off (false) as a child of the ShareResource object, so it
        // belongs to that prefab; its name carries the id, for example achivment_3.
        GameObject ui = UI("achivment_" + id, owner.transform, false);
        ui.AddComponent<UIAchivment>();
        return new AchivmentDataClass { id = id, title_en = title, comment_en = comment, ui_perfab = ui };
    }

    /// <summary>The music tracks PlayMusic names and the effect clips PlayFxClip names.</summary>
    static Object AudioManagerPrefab()
    {
        GameObject go = Obj("AudioManager");
        AudioManager audio = go.AddComponent<AudioManager>();
        // Each track gets its own child object with an AudioSource, paired by name in musics; the
        // effect clips below are name-only entries with no source.
        foreach (string music in new[] { "mainMenu", "garage", "fastTurn" })
        {
            AudioSource source = Obj(music, go.transform).AddComponent<AudioSource>();
            audio.musics.Add(new MusicClass { name = music, aduioSource = source });
        }
        audio.audioFxClips = new List<AudioFxClip>();
        foreach (string clip in new[] { "CollectPackCoins", "Enter", "Exit", "Fire", "PickupCoin", "WalkieTalkie", "coinDrop" })
        {
            audio.audioFxClips.Add(new AudioFxClip { name = clip });
        }
        return go;
    }

    /// <summary>
    /// The avatars: 101 is the default one (GetDefaultAvatar), 1000 the commander's (system messages, not on
    /// sale). AvatarType names only Systematic; the avatars on sale hold the next value, 1.
    /// </summary>
    static Object AvatarManagerPrefab()
    {
        GameObject go = Obj("AvatarManager");
        AvatarManager avatars = go.AddComponent<AvatarManager>();
        // The default 101 comes first, ahead of 100; each sprite is named avatar plus the id, for
        // example avatar104, and all eight get type value 1.
        foreach (int id in new[] { 101, 100, 102, 103, 104, 105, 106, 107 })
        {
            avatars.avatarList.Add(new AvatarInfo { id = id, sprite = new Sprite { name = "avatar" + id }, type = (AvatarType)1 });
        }
        // The commander's avatar is added last and is the only Systematic entry.
        avatars.avatarList.Add(new AvatarInfo { id = 1000, sprite = new Sprite { name = "avatar1000" }, type = AvatarType.Systematic });
        return go;
    }

    /// <summary>Flags of the regions the server gives; others show the default flag.</summary>
    static Object FlagResurcesPrefab()
    {
        GameObject go = Obj("FlagResurces");
        FlagResurces flags = go.AddComponent<FlagResurces>();
        // The default flag has an empty country code and a sprite named flag; each listed code
        // gets a sprite named flag_ plus the code, for example flag_TR.
        flags.defFlag = new FlagResurces.FlagClass { name = "default", countryCode = "", sprite = new Sprite { name = "flag" } };
        foreach (string code in new[] { "US", "GB", "DE", "FR", "TR", "BR" })
        {
            flags.flags.Add(new FlagResurces.FlagClass { name = code, countryCode = code, sprite = new Sprite { name = "flag_" + code } });
        }
        return go;
    }

    /// <summary>Three rewarded videos a day per zone.</summary>
    static Object AdsManagerPrefab()
    {
        GameObject go = Obj("AdsManager");
        AdsManager ads = go.AddComponent<AdsManager>();
        // count is set to 3, matching the three videos a day in the summary above, and
        // adsCoinValue is set to 100.
        ads.count = 3;
        ads.adsCoinValue = 100;
        ads.googlePlayGameId = "0000000";
        return go;
    }
    /// <summary>
    /// The tutorial overlay. Its animator rests in "Def"; "show" brings the actor in (clip events
    /// anim_ActorEnter, anim_DialugeFx) and out again (exit_ActorEnter). IntractTutorial is the tap/swipe
    /// overlay of the menu tutorials (clicks: IntractTutorial.OnTap, OnSwipLeft..., OnTouchoutOfArea);
    /// a tap on the screen is TutorialManager.Hide. The groups are the training matches' steps.
    /// </summary>
    static Object TutorialManagerPrefab()
    {
        GameObject go = UI("TutorialManager");
        Animator animator = go.AddComponent<Animator>();
        animator.AddState("Def", 0f);
        // With show set to true, the chain runs Enter (0.4 s) then Dialogue (0.3 s), so the actor
        // rests in Shown after 0.7 s; show false runs Exit (0.4 s) back to Def.
        animator.AddState("Enter", 0.4f, "anim_ActorEnter", "Dialogue");
        animator.AddState("Dialogue", 0.3f, "anim_DialugeFx", "Shown");
        animator.AddState("Shown", 0f);
        animator.AddState("Exit", 0.4f, "exit_ActorEnter", "Def");
        animator.AddBool("show", true, "Enter");
        animator.AddBool("show", false, "Exit");
        TutorialManager manager = go.AddComponent<TutorialManager>();
        manager.trigger = UI<Image>("trigger", go.transform);
        // The touch blocker starts off, while the trigger and the actor root start on.
        manager.touchBlocker = UI("touchBlocker", go.transform, false).GetComponent<RectTransform>();
        manager.root_tranform = UI("actor", go.transform).GetComponent<RectTransform>();
        // The dialogue text and both assistants are children of the actor root, so they move in
        // and out with it.
        manager.dialogue_text = Text("dialogue", manager.root_tranform);
        manager.assistant1 = UI("assistant1", manager.root_tranform);
        manager.assistant2 = UI("assistant2", manager.root_tranform);

        IntractTutorial intract = UI<IntractTutorial>("IntractTutorial", go.transform);
        intract.area = UI("area", intract.transform).GetComponent<RectTransform>();
        intract.actbtn = Btn("actbtn", intract.transform);
        intract.description_txt = Text("description", intract.transform);
        // Pointer down and up reach IntractTutorial through EventTrigger entries bound to its
        // OnPointerDown and OnPointerUp methods.
        Trigger(intract.gameObject, EventTriggerType.PointerDown, intract, "OnPointerDown");
        Trigger(intract.gameObject, EventTriggerType.PointerUp, intract, "OnPointerUp");
        intract.hand_Rect = UI("hand", intract.transform).GetComponent<RectTransform>();
        Animator hand = intract.hand_Rect.gameObject.AddComponent<Animator>();
        // Each hand state lasts one second, fires no event and leads back into itself, so the
        // chosen gesture loops until another state is set.
        foreach (string state in new[] { "None", "Tap", "SwipeLeft", "SwipeRight", "SwipeUp", "SwipeDown" })
        {
            hand.AddState(state, 1f, null, state);
        }
        manager.intractTutorial = intract;

        // One hidden DragAndFire object is shared: Group appends it as the last step of both
        // groups.
        GameObject dragAndFire = UI("DragAndFire", go.transform, false);
        dragAndFire.AddComponent<Tutorial_drag_and_fire>();
        var tap = TutorialManager.ExitCondition.TapToScreen;
        var none = TutorialManager.ExitCondition.None;
        // FirstTutorial ends up with 7 items (6 steps plus DragAndFire) and SecondTutorial with 6;
        // the key MoveSlider appears in both groups.
        manager.groups = new List<TutorialManager.GroupTutorial>
        {
            Group("FirstTutorial", dragAndFire,
                Step("Wellcom", "Welcome, Commander! This is your first battle.", none),
                Step("FireToOpponent", "Drag back from your tank to aim, let go to fire!", none),
                Step("MoveMove", "Slide to move your tank.", none),
                Step("MoveSlider", "Use the slider to drive.", none),
                Step("SafedYourPosition", "Good, you are safe there. Now pick the heavy bullet.", tap),
                Step("InGameWin", "You won your first battle!", tap)),
            Group("SecondTutorial", dragAndFire,
                Step("BalloonText1", "Shoot the balloon for a gift!", none),
                Step("BankText", "Banks hold coins.", tap),
                Step("BeatSmallBank", "Hit the small bank.", tap),
                Step("MoveSlider", "Use the slider to drive.", none),
                Step("End", "Well done! You are ready for the leagues.", tap)),
        };
        return go;
    }

    static TutorialManager.GroupTutorial Group(string tag, GameObject dragAndFire, params TutorialManager.TutorialClass[] steps)
    {
        // Copies the steps into a new list before appending, so the params array passed in is left
        // as it was.
        var items = new List<TutorialManager.TutorialClass>(steps);
        // The appended step shows no actor and sets no exit condition, unlike the steps built by
        // Step.
        items.Add(new TutorialManager.TutorialClass { key = "DragAndFire", text_en = "Drag to aim, let go to fire.", gameObject = dragAndFire, actor = TutorialManager.TutorialActor.None });
        return new TutorialManager.GroupTutorial { tag = tag, items = items };
    }

    static TutorialManager.TutorialClass Step(string key, string text, TutorialManager.ExitCondition exit)
    {
        // Every step built here speaks through Actor1.
        return new TutorialManager.TutorialClass { key = key, text_en = text, exitCondition = exit, actor = TutorialManager.TutorialActor.Actor1 };
    }
}
