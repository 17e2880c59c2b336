/*
 * A singleton that lives across scenes and holds assets set in the inspector: audio clips,
 * prefabs, sprites, curves, colors, chat messages and tips. Static lookups expose these assets to
 * other scripts. Helpers turn player values such as upgrade steps, level, armor, defence and
 * experience into assets or numbers, using animation curves or GameNetwork remote config. Chat
 * messages are encoded as "group,message" id strings and decoded back. The file also holds
 * serializable data classes and the AI miss-offset logic. It also defines SocialAccountManager,
 * which wraps Google Play Games and Game Center sign-in in GameNetwork.Hold/ReleaseHold and links
 * accounts to the server.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.Audio;

//This is general source class that get instance of source and use from all scripts
public class ShareResource : MonoBehaviour
{
    //singleton
    private static ShareResource _p = null;
    public static ShareResource instance
    {
        get
        {
            // Unity overloads == so that a destroyed object compares equal to null, so a stale
            // cached reference also triggers a new lookup.
            if (_p == null)
            {
                GameObject existObject = GameObject.Find("ShareResource");
                if (existObject != null)
                    _p = existObject.GetComponent<ShareResource>();
            }
            if (_p == null)
            {
                // Creates a scene copy of the prefab from Resources. The copy is renamed to drop
                // Unity's "(Clone)" suffix, so a later GameObject.Find("ShareResource") finds it
                // instead of spawning another one.
                GameObject go = (GameObject) Instantiate(Resources.Load("ShareResource"));
                _p = go.GetComponent<ShareResource>();
                _p.name = "ShareResource";
            }
            return _p;
        }
    }
    ////////////////////
    public List<ScriptableObject> Singletons;

    public List<SpinGiftClass> free_spinGifts = new List<SpinGiftClass>();
    public List<SpinGiftClass> premium_spinGifts = new List<SpinGiftClass>();
    public AnimationCurve damageCurve;
    public AnimationCurve tankShieldUpgradeValue;

    public List<ResurceSprite> resurceSprites;
    public List<ResurceSprite> stickers;

    public AudioClip[] inGame_v_effects;
    public AudioClip[] inGame_l_effects;
    public AudioClip[] inGame_lou_effects;
    public AudioClip collectBankCoins;

    [Space(20)]
    public UIAmmoIcon defenceIcon;

    [Space(20)]
    public List<TankShield> shield_prefabs;
    public List<Drone> drone_prefabs;
    public List<AirForce> airForce_prefabs;

    [Space(20)]
    //Sky objects
    public GameObject[] balloon_perfabs;
    [Space(20)]
    public GameObject[] helicopter_perfabs;

    [Space(20)]
    public GameObject[] destroyDinamicParticle;
    public GameObject[] destroyDinamicParticleSmall;
    [Space(20)]
    public GameObject deathSmokeParticle;
    public GameObject burstDestroyParticle1;
    [Space(20)]
    public GameObject radiusExplositionPerfab;

    public List<Sprite> rankIcons;

    [Space(20)]
    public Vector3 camera_effectPos_left;
    [Space(20)]
    public Vector3 camera_effectRot_left;
    public Vector3 camera_effectPos_right;
    public Vector3 camera_effectRot_right;

    public float camera_drone_zoomBack;
    public float camera_airforce_zoomBack;
    public float startZoomBack;

	[Space(20)]
	public GameObject dropBox;

	[Space(20)]
	public Gradient timerColor;

	[Space(20)]
	public Color[] levelColors;
		
	[Space(20)]
	public AudioClip inGameWinHumanAudioClip;
	public AudioClip inGameLoseHumanAudioClip;

	[Space(20)]
	public AudioClip winAudioClip;
	public AudioClip loseAudioClip;
	public AudioClip notificationAudioFx;
	public AudioClip matchRequestAudioFx;
	public AudioClip matchRequestAcceptAudioFx;
	public AudioClip matchRequestRejectAudioFx;
    public AudioClip startGameAudioClip;
    public AudioClip buyAndUpgradeAudioFx;
    public AudioClip opendMatchButtonAudioFx;
    public AudioClip goToMatchAudioFx;

    [Space(4)]
	public AudioClip inGamePanelAudioFx;

	[Space(20)]
	public AudioClip achivmentUnlock;

	[Space(20)]
	public AudioClip pickUpCoinAudioClip;

	[Space(20)]
	public AudioClip timeAudioClip;

	[Space(20)]
	public List<ChatGroupMessage> chatGroupMessages = new List<ChatGroupMessage> ();

	[Space(20)]
	public List<Tip> tips = new List<Tip> ();

    [Space(20)]
    public List<AchivmentDataClass> achivments;
    public AnimationCurve levelToDifficulty_Max;
    public AnimationCurve levelToDifficulty_Min;

    [Space(20)]
    public AnimationCurve levelToExistSkyObject_Curve;

    [Space(20)]
    public AnimationCurve levelToMaxArmor;
    public AnimationCurve defenceOpenLevel;

    [Space(20)]
    public AnimationCurve armorUpgradePriceInArmorLevel;
    public AnimationCurve defenceUpgradePrice;

    public AI_Data aiData;

    private static bool curveNormalized = false;

    public Sprite defaultChatBackImage;

    [Header("Timers")]
    public CustomTime adsSpinTimer;
    public CustomTime freeSpinTimer;
    public CustomTime giftTimer;

    [Header("Platform icons")]
    public Sprite androidIcon;
    public Sprite iosIcon;
    public Sprite pcIcon;
    public Sprite noneIcon;

	#region Singletones

	/// <summary>
	/// Returns the first entry whose runtime type is T or derives from it, or null if none matches.
	/// The result is typed as ScriptableObject, so callers must cast it.
	/// </summary>
	public static ScriptableObject GetSingleton <T> ()
	{
		return instance.Singletons.Find (s => s is T);
	}

	#endregion

	#region Unity Methode

	/// <summary>
	/// Keeps this object through scene loads, so the cached singleton and its inspector data stay
	/// valid after a scene change.
	/// </summary>
	private void Awake ()
	{
		DontDestroyOnLoad (gameObject);
	}

	#endregion

	#region Tank Upgrade

	/// <summary>
	/// Scales an upgrade count from 0..14 onto prefab indices 0..3. For example, upgrade 5 gives
	/// round(1.07) = 1 and upgrade 12 gives round(2.57) = 3. Mathf.RoundToInt rounds halves to
	/// even, so upgrade 7 (exactly 1.5) gives 2. Indices past the end are clamped to the last
	/// prefab: with three prefabs, upgrade 14 gives index 2.
	/// </summary>
	public static AirForce GetAirForcePrefab (int upgrade)
	{
		upgrade = Mathf.RoundToInt (upgrade / 14f * 3f);
		if (upgrade >= instance.airForce_prefabs.Count)
			upgrade = instance.airForce_prefabs.Count-1;
		return instance.airForce_prefabs [upgrade];
	}

	/// <summary>
	/// Uses the same 0..14 to index scaling and last-index clamp as GetAirForcePrefab, applied to
	/// the shield prefabs.
	/// </summary>
	public static TankShield GetShieldPrefab (int upgrade)
	{
		upgrade = Mathf.RoundToInt (upgrade / 14f * 3f);
		if (upgrade >= instance.shield_prefabs.Count)
			upgrade = instance.shield_prefabs.Count-1;
		return instance.shield_prefabs [upgrade];
	}

	/// <summary>
	/// Uses the same scaling and clamp again, applied to the drone prefabs.
	/// </summary>
	public static Drone GetDronePrefab (int upgrade)
	{
		upgrade=  Mathf.RoundToInt(upgrade / 14F * 3F);
		if (upgrade >= instance.drone_prefabs.Count)
			upgrade = instance.drone_prefabs.Count - 1;
		return instance.drone_prefabs [upgrade];
	}

	#endregion

	#region Other Effects

    public GameObject GetDestroyDinamicParticle()
    {
        // With int arguments, Random.Range excludes the upper bound, so each index from 0 to
        // Length-1 can be picked.
        return destroyDinamicParticle[Random.Range(0, destroyDinamicParticle.Length)];
    }

    public GameObject GetDestroyDinamicParticleSmall()
    {
        return destroyDinamicParticleSmall[Random.Range(0, destroyDinamicParticleSmall.Length)];
    }

    #endregion

    #region Helper methode
    public static int LevelToArmor(int level)
    {
        // Reads the armor cap at this level from the curve and rounds it. Levels between keys get
        // the curve's interpolated value.
        return Mathf.RoundToInt(instance.levelToMaxArmor.Evaluate(level));
    }

    /// <summary>
    /// Walks the curve keys in time order and returns the rounded time of the first key whose
    /// rounded value is at least armor. It returns -1 when armor is above every key. Example: with
    /// keys (1,10) and (5,20), armor 15 returns 5 and armor 25 returns -1.
    /// </summary>
    public static int ArmorToLevel(int armor)
    {
        foreach (var item in instance.levelToMaxArmor.keys)
        {
            if (Mathf.RoundToInt(item.value) == armor)
                return Mathf.RoundToInt(item.time);
            else if (Mathf.RoundToInt(item.value) > armor)
                return Mathf.RoundToInt(item.time);
        }
        return -1;
    }

    /// <summary>
    /// Uses the same key walk as ArmorToLevel on defenceOpenLevel: it returns the level of the
    /// first key whose value reaches defence, or -1 past the last key.
    /// </summary>
    public static int GetDefenceOpenLevel(int defence)
    {
        foreach (var item in instance.defenceOpenLevel.keys)
        {
            if (Mathf.RoundToInt(item.value) == defence)
                return Mathf.RoundToInt(item.time);
            else if (Mathf.RoundToInt(item.value) > defence)
                return Mathf.RoundToInt(item.time); ;
        }

        return -1;
    }

    public static Sprite GetSprite(string name)
    {
        // This is a substring match, so the first entry whose name contains the argument wins.
        // List order decides between names that share text.
        return instance.resurceSprites.Find(x => x.name.Contains(name)).sprite;
    }

    public static AchivmentDataClass GetAchivmentWithId(int id)
    {
        // Returns null when no achievement has this id.
        return instance.achivments.Find(i => i.id == id);
    }

    public static Sprite GetIconRank(int rank)
    {
        // Out-of-range ranks, including negative ones, return null instead of throwing.
        if (rank >= 0 && rank < instance.rankIcons.Count)
        {
            return instance.rankIcons[rank];
        }
        return null;
    }

    public static Sprite GetAttributeIcon(string name)
    {
        // Both sides are lowercased, so this is a case-insensitive exact match, unlike GetSprite's
        // substring match.
        name = name.ToLower();
        return instance.attributeIcons.Find(icon => icon.name.ToLower().Equals(name)).sprite;
    }

    public static Color LevelToColor(int level)
    {
        // Spreads levels 0..99 evenly over the color array. With 5 colors, level 50 gives t =
        // 0.505, Lerp gives 2.525, and truncation gives index 2. Level 99 gives 5, which the guard
        // below clamps to index 4. InverseLerp clamps t to 0..1, so levels below 0 use the first
        // color and levels above 99 use the last.
        float normalizeLevel = Mathf.InverseLerp(0, 99, level);
        int indexOfcolor = (int)Mathf.Lerp(0, instance.levelColors.Length, normalizeLevel);
        if (instance.levelColors.Length - 1 <= indexOfcolor)
            return instance.levelColors[instance.levelColors.Length - 1];

        return instance.levelColors[indexOfcolor];
    }

    public static Tip GetRandomTip ()
	{
		return instance.tips [Random.Range (0, instance.tips.Count)];
	}

    public static Sprite GetPlatformIcon(string platform)
    {
        // The platform string is uppercased first, so "ios" and "iOS" both match. Any other value
        // gets noneIcon.
        switch (platform.ToUpper())
        {
            case "ANDROID":
                return instance.androidIcon;
            case "IOS":
                return instance.iosIcon;
            case "PC":
                return instance.pcIcon;
            default:
                return instance.noneIcon;
        }
    }

    public static UIAmmoIcon GetDefenceIcon()
    {
        return instance.defenceIcon;
    }

    public static bool DefenceUpgradeAvalable()
    {
        var level = 0;
        // Looks up the level needed for the next defence step; -1 (no key: past the last step)
        // is never available.
        level = GetDefenceOpenLevel(GameNetwork.GetDefenceLevel() + 1);

        // The player's level must be at least the level at which the next step opens. For example,
        // a step that opens at level 10 is offered from level 10 onward.
        if (level >= 0 && level <= GameNetwork.GetLevel())
        {
            return true;
        }
        return false;
    }

    public static Sprite GetSticker(string key)
    {
        // This is an exact, case-sensitive name match, unlike GetSprite.
        return instance.stickers.Find(s => s.name == key).sprite;
    }

    /// <summary>
    /// Maps each league to a sprite name under the Resources folder "CellIcon" and loads it on
    /// every call. Leagues outside the six cases load with no icon name.
    /// </summary>
    public static Sprite GetLeagueCellIcon(LeagueName leaguename)
    {
        string iconName = string.Empty;
        switch (leaguename)
        {
            case LeagueName.League_1:
                iconName = "Desert";
                break;
            case LeagueName.League_2:
                iconName = "City";
                break;
            case LeagueName.League_3:
                iconName = "Mountain";
                break;
            case LeagueName.League_4:
                iconName = "Cave";
                break;
            case LeagueName.League_5:
                iconName = "Swamp";
                break;
            case LeagueName.League_6:
                iconName = "Arctic";
                break;
            default:
                iconName = string.Empty;
                break;
        }

        return Resources.Load<Sprite>("CellIcon/" + iconName);
    }

    #endregion

    #region From RemoteConfig

    // Calculate the maximum experience for each level
    public static int GetMaxExperience(int level)
    {
        // Evaluates the remote-config line "maxXp" at this level. The (int) cast drops any
        // fraction.
        return (int)GameNetwork.RemoteEvalulateLineValue("maxXp", level);
    }
    // Evaluate level from exprience value
    public static int GetLevelFromExperience(int exp)
    {
        // Tries levels 0..99 and keeps the highest one whose threshold is at most exp; it does not
        // stop at the first level that fails. Example: with thresholds 0, 100 and 250 for levels 0
        // to 2, exp 180 gives 1 and exp 250 gives 2. The result stays at 1 only when no threshold
        // is reached. Each call makes 100 remote-config evaluations.
        int level = 1;
        for (int i = 0; i < 100; i++)
        {
            if (GetMaxExperience(i) <= exp) level = i;
        }
        return level;
    }

    public static int GetDefencePrice(int defence)
    {
        // Price for the given defence step, read from the curve and rounded.
        return Mathf.RoundToInt(instance.defenceUpgradePrice.Evaluate(defence));
    }

    public static int GetArmorPrice(int armor)
    {
        // Price for the given armor value, read from the curve and rounded.
        return Mathf.RoundToInt(instance.armorUpgradePriceInArmorLevel.Evaluate(armor));
    }

    #endregion

    #region ChatMessage

    /// <summary>
    /// Parses an id such as "3,7": it finds group 3, then message 7 inside that group. A
    /// non-numeric part, a missing group or a missing message gives null.
    /// </summary>
    public static ChatMessage IdToChatMessage(string id)
    {
        int groupId;
        int messageId;

        if(int.TryParse(id.Split(',')[0], out groupId))
        {
            if (int.TryParse(id.Split(',')[1], out messageId))
            {
                var chatGroupMessage = instance.chatGroupMessages.Find(i => i.id.Equals(groupId));
                if(chatGroupMessage != null)
                {
                    var chatMessage = chatGroupMessage.messages.Find(i => i.id.Equals(messageId));
                    if(chatMessage != null)
                    {
                        // The returned object is the stored list entry, so this assignment makes
                        // the shared message carry its group's background for every later caller.
                        chatMessage.backImage = chatGroupMessage.backImage;
                        return chatMessage;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Reverses IdToChatMessage; for example, message 7 in group 3 gives "3,7". ChatMessage does
    /// not override ==, so the comparison is by reference: only instances taken from these lists
    /// match. Any other message gives an empty string.
    /// </summary>
    public static string ChatMessageToId(ChatMessage chatMessage)
    {
        foreach (var groupChat in instance.chatGroupMessages)
        {
            if(groupChat != null)
            {
                foreach (var message in groupChat.messages)
                {
                    if (message != null && message == chatMessage)
                        return groupChat.id + "," + message.id;
                }
            }
        }
        return string.Empty;
    }

    #endregion

    #region **** Audio Setting ****

    public static bool aduioFxActive { get; set; }
    public static bool musicActive { get; set; }

    /// <summary>
    /// Updates the flag in memory and stores it as 1 or 0 under a key with the same name.
    /// PlayerPrefs.Save writes it to disk right away instead of at application quit.
    /// </summary>
    public static void SetAduioFxState(bool active)
    {
        aduioFxActive = active;
        PlayerPrefs.SetInt("aduioFxActive", active ? 1 : 0);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Works like SetAduioFxState, but for the music flag.
    /// </summary>
    public static void SetMusicState(bool active)
    {
        musicActive = active;
        PlayerPrefs.SetInt("musicActive", active ? 1 : 0);
        PlayerPrefs.Save();
    }

    public AudioMixer audioMixer;

    public static float aduioFxVolume;
    public static float musicVolume;

    public static float GetAudioFxVolume ()
    {
        return aduioFxVolume;
    }

    public static float GetMusicVolume ()
    {
        return musicVolume;
    }
    
    #endregion

    public List<ColorStyle> colorGroup;

    /// <summary>
    /// Exact, case-sensitive lookup by color name.
    /// </summary>
    public static Color GetColor(string colorKey)
    {
        return instance.colorGroup.Find(x => x.name.Equals(colorKey)).color;
    }

    public List<ResurceSprite> attributeIcons;

    public OfflineGameModeSetting offlineGameModeSetting;
}

/// <summary>
/// Inspector data for one achievement, found by id through ShareResource.GetAchivmentWithId.
/// </summary>
[System.Serializable]
public class AchivmentDataClass
{
    public int id;
    public string title_en;
    public string comment_en;

    public GameObject ui_perfab;

    public GameObject GetSourcePerfab()
    {
        return ui_perfab;
    }

    public UIAchivment GetUIAchivmnet()
    {
        // Reads the UIAchivment component from the prefab asset itself, not from a spawned
        // instance.
        return GetSourcePerfab().GetComponent<UIAchivment>();
    }
}

[System.Serializable]
public class ChatMessage
{
    public string en_message;
    /// <summary>
    /// Hidden in the inspector. IdToChatMessage fills it in from the owning group.
    /// </summary>
    [HideInInspector] public Sprite backImage;
    public int id;
    public MetaBot metaBot;

    public enum MetaBot
    {
        Enamy = 0,
        Friendly = 1,
        Competitive = 2,
        DontUse = 3,
    }

    public string GetMessage()
    {
        return en_message;
    }
}

[System.Serializable]
public class AI_Data
{
    public AnimationCurve curve1;
    public AnimationCurve curve2;
    public float misstakeValue;

    [Space(20)]
    public AnimationCurve difficultyToChanseMisstake;
    [Space(20)]
    public AnimationCurve difficultyMaxMisstake;
    public AnimationCurve difficultyMinMisstake;

    /// <summary>
    /// Returns a signed random aim offset for the AI. All curves are read through
    /// ShareResource.instance.aiData, not this object's fields. The miss-chance curve's value is
    /// truncated to a whole percent; for example, 0.357 becomes 35.
    /// </summary>
    public float DifficultyToOffsetPosition(float difficlty)
    {
        var myChanseForMiss = ShareResource.instance.aiData.difficultyToChanseMisstake.Evaluate(difficlty);
        int myChanse = (int)(myChanseForMiss * 100F);

        // On a miss, the spread is a random point between the min and max curves, and the offset
        // is uniform within plus or minus that spread, times misstakeValue.
        if(AIRandomSucess(myChanse))
        {
            var maxoffsetMiss = Mathf.Lerp(
                ShareResource.instance.aiData.difficultyMinMisstake.Evaluate(difficlty),
                ShareResource.instance.aiData.difficultyMaxMisstake.Evaluate(difficlty),
                UnityEngine.Random.Range(0f, 1f));
            return UnityEngine.Random.Range(-maxoffsetMiss, maxoffsetMiss) * ShareResource.instance.aiData.misstakeValue;
        }

        // Without a miss, the offset's size is at most (1 - miss chance) times misstakeValue. A
        // higher miss chance therefore gives a smaller offset on this path.
        var myRandom = UnityEngine.Random.Range(0f, 1f - myChanseForMiss) * ShareResource.instance.aiData.misstakeValue;
        // Mathf.Sign returns +1 for 0, so the sign is always -1 or +1, never 0.
        myRandom = myRandom * Mathf.Sign(UnityEngine.Random.Range(-1f, 1f));
        return myRandom;
    }

    /// <summary>
    /// The result is true with probability persent/100. randomNumber is uniform in 0..99, so
    /// persent 35 succeeds on 0..34, 0 never succeeds, and 100 or more always does.
    /// </summary>
    private bool AIRandomSucess(int persent)
    {
        int randomNumber = UnityEngine.Random.Range(0, 100);
        return randomNumber >= 0 && randomNumber < persent;
    }
}

/// <summary>
/// Two tank and display-name pairs for the offline game mode.
/// </summary>
[System.Serializable]
public class OfflineGameModeSetting
{
    [Space(20)]
    public TankData tank1;
    public string name1;
    public TankData tank2;
    public string name2;
}

/// <summary>
/// Awake stores the latest instance, but every operation is static and uses Unity's Social API
/// together with GameNetwork account objects.
/// </summary>
public class SocialAccountManager : MonoBehaviour
{
    public static SocialAccountManager instance = null;
    public static bool isAuthenticated = false;

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
    }

    /// <summary>
    /// Authenticates first. On success it sends the Google account to the server and then calls
    /// OnSuccess. On failure, OnFaild receives the platform's error text.
    /// </summary>
    public static void Link_GooglePlayService(System.Action OnSuccess = null, System.Action<string> OnFaild = null)
    {
        Authenticate_GooglePlayService(() =>
        {
            GameNetwork.GoogleAccout.SetToServer();
            // OnSuccess defaults to null, so it is called only when given.
            OnSuccess?.Invoke();
        }, OnFaild);
    }

    public static void Link_AppleGameCenter(System.Action OnSuccess = null, System.Action<string> OnFaild = null)
    {
        Authenticate_AppleGameCenter(() =>
        {
            GameNetwork.GameCenterAccount.SetToServer();
            OnSuccess?.Invoke();
        }, OnFaild);
    }

    /// <summary>
    /// Authenticates, then lets GoogleAccout.GetGameAccount decide between onExist and onNotExist.
    /// </summary>
    public static void GetGameAccount(System.Action<GameNetwork.GameAccount> onExist, System.Action onNotExist, System.Action<string> OnFaild)
    {
        Authenticate_GooglePlayService(() =>
        {
            GameNetwork.GoogleAccout.GetGameAccount(onExist, onNotExist);
        },OnFaild);
    }

    /// <summary>
    /// Calls OnSuccess as soon as RemoveFromServer returns, without a null check, so OnSuccess must
    /// be given.
    /// </summary>
    public static void UnLink_GooglePlayService(System.Action OnSuccess, System.Action OnFaild = null)
    {
        GameNetwork.GoogleAccout.RemoveFromServer();
        OnSuccess();
    }

    public static void UnLink_AppleGameCenter(System.Action OnSuccess, System.Action OnFaild = null)
    {
        GameNetwork.GameCenterAccount.RemoveFromServer();
        OnSuccess();
    }

    /// <summary>
    /// Configures Google Play Games to request the email as well, and makes it the active Social
    /// platform. Hold blocks GameNetwork until the callback calls ReleaseHold on both branches.
    /// User callbacks run before the release, so work such as SetToServer in Link_GooglePlayService
    /// runs while the hold is still on.
    /// </summary>
    public static void Authenticate_GooglePlayService(System.Action OnSuccess = null, System.Action<string> OnFaild = null)
    {
        GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration
        .Builder()
        .RequestEmail()
        .Build();

        GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);
        GooglePlayGames.PlayGamesPlatform.Activate();

        GameNetwork.Hold();

        Social.localUser.Authenticate((bool success , string result) =>
        {
            if (success)
            {
                isAuthenticated = true;

                // Profile fields are copied only while the account is not marked as existing, so
                // an account that is already known keeps its stored values.
                if (GameNetwork.GoogleAccout.exist == false)
                {
                    GameNetwork.GoogleAccout.userId = GooglePlayGames.PlayGamesPlatform.Instance.GetUserId();
                    GameNetwork.GoogleAccout.authCode = GooglePlayGames.PlayGamesPlatform.Instance.GetServerAuthCode();
                    GameNetwork.GoogleAccout.displayName = GooglePlayGames.PlayGamesPlatform.Instance.GetUserDisplayName();
                    GameNetwork.GoogleAccout.gmail = GooglePlayGames.PlayGamesPlatform.Instance.GetUserEmail();
                    GameNetwork.GoogleAccout.imageLink = GooglePlayGames.PlayGamesPlatform.Instance.GetUserImageUrl();

                    Debug.Log("googleplay Name : " + GooglePlayGames.PlayGamesPlatform.Instance.GetUserDisplayName());
                    Debug.Log("googleplay Email: " + GooglePlayGames.PlayGamesPlatform.Instance.GetUserEmail());
                }

                if (OnSuccess != null)
                    OnSuccess();

                GameNetwork.ReleaseHold();
            }
            else
            {
                if (OnFaild != null)
                    OnFaild(result);

                isAuthenticated = false;
                GameNetwork.ReleaseHold();
                Debug.Log("faild login to play store game : " + result);
            }
        });
    }
    
    /// <summary>
    /// Follows the same Hold/ReleaseHold order as the Google path, but uses the current Social
    /// platform without activating anything.
    /// </summary>
    public static void Authenticate_AppleGameCenter(System.Action OnSuccess = null, System.Action<string> OnFaild = null)
    {
        GameNetwork.Hold();

        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                isAuthenticated = true;

                if (GameNetwork.GameCenterAccount.exist == false)
                {
                    GameNetwork.GameCenterAccount.userId = Social.localUser.id;
                    // This sign-in path gives no auth code or email, so both fields are stored as
                    // "none".
                    GameNetwork.GameCenterAccount.authCode = "none";
                    GameNetwork.GameCenterAccount.displayName = Social.localUser.userName;
                    GameNetwork.GameCenterAccount.mail = "none";
                    GameNetwork.GameCenterAccount.imageLink = string.Empty;
                }

                string info = "Username: " + Social.localUser.userName +
                    "\nUser ID: " + Social.localUser.id +
                    "\nIsUnderage: " + Social.localUser.underage;

                Debug.Log(info);

                if (OnSuccess != null)
                    OnSuccess();

            
                GameNetwork.ReleaseHold();
            }
            else
            {
                // This callback form carries no error text, so OnFaild receives an empty string.
                if (OnFaild != null)
                    OnFaild(string.Empty);

                isAuthenticated = false;
                GameNetwork.ReleaseHold();
                Debug.Log("faild login to Game Center : ");
            }
        });
    }
}
