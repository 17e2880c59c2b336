/*
 * Drives the profile window. Each show or load method closes edit mode, shows the loading screen,
 * hides every action button and then re-enables some of them, depending on whether the account is
 * the local player, a friend, or one with a pending friend request. It then starts a coroutine
 * that asks the server for the profile and wraps the reply in ProfileInfo. OnGetProfileData
 * spreads that data over the user-info header, the status panel, the tank preview and the
 * achievement slots. The shown account id and ProfileInfo stay in fields for the later friend,
 * match, unfriend and report actions. The static p points at the instance that last ran Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class ProfileUI : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. GetInstatnce fills it from ManagersRefrenace only while it is still null, and
    /// the static Close and IsOpen read it.
    /// </summary>
    public static ProfileUI p;

    public ProfileUserInfo userInfo;
    public InputField newNickName;
    public ProfileStatus status;
    public GameObject LoadScreen;
    public ElementRefrence elements;
    /// <summary>
    /// Set by each show or load method before the request starts. OnGetProfileData passes its
    /// negation to SetTanks.
    /// </summary>
    bool isMyProfile = false;

  public RectTransform achivmentlistContent;
    public RectTransform avatarListContent;
    public RectTransform editPanel;
    public RectTransform saveChangebtn;
    public ProfileInfo currentProfileInfo;
    public GameObject likePanle;

    public WindowsOpener window;

	public void OnWindowClose()
	{
		if (Upgrade.p != null)
			Upgrade.p.OnCloseProfile();
	}

    /// <summary>
    /// Stays -1 until a profile is requested. RequestFrind, RemoveFriend and Report send whatever
    /// id it holds.
    /// </summary>
    long currentAccountId = -1;

    public static ProfileUI GetInstatnce()
    {
        if (p == null)
        {
            p = ManagersRefrenace.p.profileUI;
        }
        return p;
    }

    void Awake()
    {
        p = this;
        elements = GetComponent<ElementRefrence>();
    }

    void FillAvatarList()
    {
    }

    UnityEngine.UI.RawImage tankIcon;

    void Start()
    {
        // Cached once here. OnGetProfileData later sizes a render texture to this image and
        // assigns the texture to it.
        tankIcon = userInfo.GetElement<RawImage>("TankIcon");
    }

    void OnEnable()
    {
        
    }

    void OnDisable()
    {
        // Stopping coroutines here means a pending GetAccountProfile never fills a window that has
        // been hidden. The tank preview is removed along with it.
        StopAllCoroutines();
        if(UIProfileTankManager.p != null)
        {
            UIProfileTankManager.p.Remove();
        }

    }

    void Update()
    {
    }

    public void DoneEdit()
    {
        // Any exception from SetNickname is swallowed, so the profile reload and the two refreshes
        // below still run.
        try
        {
            GameNetwork.instance.SetNickname(newNickName.text);
        }
        catch { }
        ShowMyProfile();
        UpPanel.Refresh();
        PlaywithFrinds.Refresh();
    }

    public static bool IsOpen()
    {
        // This uses Unity's bool conversion, so a destroyed instance counts as not open just like
        // a null one.
        if (!p)
            return false;
        return p.window.isOpen;
    }

    /// <summary>
    /// Reads the local player's values straight from GameNetwork, with no server request. It also
    /// seeds the nickname field for editing.
    /// </summary>
    public void SetInfoUI()
    {
        userInfo.userName.text =  GameNetwork.instance.GetNickname();
        userInfo.coin.text = GameNetwork.GetOnlineCoins().ToString();
        userInfo.gem.text = GameNetwork.instance.GetOnlineGem().ToString();
        GameNetwork.instance.GetAvatar().SetAvatarToImage(userInfo.avatar);
        newNickName.text = GameNetwork.instance.GetNickname();
        UpPanel.Refresh();
    }

    /// <summary>
    /// The avatar is stored through GameNetwork before DoneEdit sends the nickname and reloads the
    /// local profile.
    /// </summary>
    public void SetAvatar(int avatarId)
    {
        Avatar avatar = new Avatar(avatarId);
        GameNetwork.instance.SetAvatar(avatar);
        elements.GetElement("AvatarList").gameObject.SetActive(false);
        DoneEdit();
        ShowMyProfile();

    }

    public void ShowMyProfile()
    {
        ShowUserProfile(GameNetwork.instance.id);
    }

    /// <summary>
    /// Order matters. The window opens and every action button is hidden before the relation checks
    /// decide what to re-show. The local player gets only Edit. A non-friend gets RequestFrind only
    /// when no request to them exists yet. A friend gets UnFriend. Every other account also gets
    /// Report, RequestMatch and the platform icon. ShareProfile stays hidden on every path here.
    /// The bot flag is only forwarded to the request.
    /// </summary>
    public void ShowUserProfile(long accountId, bool isBot = false)
    {
		CloseEditMode();

        currentAccountId = accountId;

        Open();
        LoadScreen.SetActive(true);
        elements.GetElement("Report").SetActive(false);
        elements.GetElement("Edit").SetActive(false);
        elements.GetElement("RequestFrind").SetActive(false);
        elements.GetElement("RequestMatch").SetActive(false);
        elements.GetElement("UnFriend").SetActive(false);
        elements.GetElement("ShareProfile").SetActive(false);
        userInfo.platformIcon.gameObject.SetActive(false);
        isMyProfile = accountId == GameNetwork.instance.id;
        bool isMyFrind = GameNetwork.IsFriend(accountId);
        if (isMyProfile)
        {
            elements.GetElement("Edit").SetActive(true);
        }
        else
        {
            if (!isMyFrind)
            {
                elements.GetElement("RequestFrind").SetActive(!GameNetwork.IsExistFriendRequest(accountId));
            }
            else
            {
                elements.GetElement("UnFriend").SetActive(true);
            }
            elements.GetElement("Report").SetActive(true);
            elements.GetElement("RequestMatch").SetActive(true);
            userInfo.platformIcon.gameObject.SetActive(true);
        }

        StartCoroutine(GetAccountProfile(accountId , isBot));
    }

    /// <summary>
    /// Runs the same button setup for the local id but never calls Open, so it refreshes the
    /// window's content without showing it. It also leaves ShareProfile as it is. Because accountId
    /// is read from the same id it is compared with, isMyProfile comes out true here and only Edit
    /// is re-enabled.
    /// </summary>
    public void LoadMyProfile()
    {

        long accountId = GameNetwork.instance.id;

		CloseEditMode();

		currentAccountId = accountId;

		LoadScreen.SetActive(true);
		elements.GetElement("Report").SetActive(false);
		elements.GetElement("Edit").SetActive(false);
		elements.GetElement("RequestFrind").SetActive(false);
		elements.GetElement("RequestMatch").SetActive(false);
		elements.GetElement("UnFriend").SetActive(false);
		userInfo.platformIcon.gameObject.SetActive(false);
		isMyProfile = accountId == GameNetwork.instance.id;
		bool isMyFrind = GameNetwork.IsFriend(accountId);
		if (isMyProfile)
		{
			elements.GetElement("Edit").SetActive(true);
		}
		else
		{
			if (!isMyFrind)
			{
				elements.GetElement("RequestFrind").SetActive(!GameNetwork.IsExistFriendRequest(accountId));
			}
			else
			{
				elements.GetElement("UnFriend").SetActive(true);
			}
			elements.GetElement("Report").SetActive(true);
			elements.GetElement("RequestMatch").SetActive(true);
			userInfo.platformIcon.gameObject.SetActive(true);
		}

		StartCoroutine(GetAccountProfile(accountId));
	}

    /// <summary>
    /// A variant for match players that also hides TankFrame. For the local player no button is
    /// re-shown, not even Edit. For others, friends get neither RequestFrind nor UnFriend,
    /// RequestMatch stays hidden, and Report and the platform icon are shown. isBot comes from the
    /// player record.
    /// </summary>
    public void ShowUserProfile(MatchPlayer player)
    {

        long accountId = player.id;

        currentAccountId = accountId;

		CloseEditMode();

		Open();
        LoadScreen.SetActive(true);
        elements.GetElement("Report").SetActive(false);
        elements.GetElement("Edit").SetActive(false);
        elements.GetElement("RequestFrind").SetActive(false);
        elements.GetElement("RequestMatch").SetActive(false);
        elements.GetElement("UnFriend").SetActive(false);
        elements.GetElement("ShareProfile").SetActive(false);
        userInfo.platformIcon.gameObject.SetActive(false);
        userInfo.GetElement("TankFrame").SetActive(false);
        isMyProfile = accountId == GameNetwork.instance.id;
        bool isMyFrind = GameNetwork.IsFriend(accountId);
        if (isMyProfile) { }
        else
        {
            userInfo.platformIcon.gameObject.SetActive(true);
            if (!isMyFrind)
            {
                elements.GetElement("RequestFrind").SetActive(!GameNetwork.IsExistFriendRequest(accountId));
            }
            elements.GetElement("Report").SetActive(true);
        }
        StartCoroutine(GetAccountProfile(accountId, player.isBot));
    }

	/// <summary>
	/// Both targets are null-checked, so this can run before elements is assigned in Awake.
	/// </summary>
	public void CloseEditMode()
	{
		if (editPanel)
			editPanel.gameObject.SetActive(false);
		if (elements != null)
			elements.GetElement("SaveChange").gameObject.SetActive(false);

	}

    /// <summary>
    /// Prefers the window's Hide. It falls back to deactivating the GameObject only when no window
    /// is assigned, and Open mirrors this choice.
    /// </summary>
    public static void Close()
    {
        if (p != null)
        {
            if (p.window != null)
            {
                p.window.Hide();
            }
            else if (p != null)
            {
                p.gameObject.SetActive(false);
            }
        }
    }

    public void Hide()
    {
        Close();
    }

    public void Open()
    {
        if (window != null)
		{
            window.Open();
		}
        else
        {
            gameObject.SetActive(true);
        }
    }

    public void OnSwipeLeft()
    {
        UIGameTanks.p.Next();
        print("swipe left");
    }

    public void OnSwipeRight()
    {
        UIGameTanks.p.Prev();
        print("swipe right");
    }

    /// <summary>
    /// The loading screen is turned off only at the end, after the header, the stats, the tanks and
    /// the achievements are all filled.
    /// </summary>
    public void OnGetProfileData(ProfileInfo profileInfo)
    {
        currentProfileInfo = profileInfo;
		elements.GetElement<Image>("Flag").sprite = FlagResurces.CodeToSprite(profileInfo.region);

        userInfo.SetInfo(profileInfo);
        status.SetInfo(profileInfo.totalPlay, profileInfo.totalWon, profileInfo.totalLose, profileInfo.totalCup, profileInfo.leagueCup);

        if (UIGameTanks.p != null)
        {
            // A tank preview needs at least one tank and a currentTankId that TankManager knows.
            // In every other case all preview tanks are removed.
            if (profileInfo.tanksData.Count >= 1)
            {
                if(TankManager.ExistTanks(profileInfo.currentTankId))
                {
                    UIGameTanks.p.SetTanks(profileInfo.tanksData, !isMyProfile);
                    UIGameTanks.p.ShowSelectedTank(profileInfo.currentTankId);
                    // The preview render texture is requested at the icon's own resolution and
                    // then shown in the cached tankIcon.
                    Vector2 resolution = Utility.GetResulation(tankIcon.rectTransform);
                    tankIcon.texture = UIGameTanks.p.GetRenderTexture(resolution);
                } else 
                {
                    UIGameTanks.RemoveAll();
                }
            }
            else
            {
                UIGameTanks.RemoveAll();
            }
        }

        LoadAchivments(profileInfo.achivment);

        LoadScreen.SetActive(false);
    }

    void LoadAchivments(JArray achivments)
    {
        // GetComponentsInChildren also returns a ButtonLable on the content object itself, which
        // is why the loop skips the entry whose RectTransform is the content.
        ButtonLable[] achivmentElements = achivmentlistContent.GetComponentsInChildren<ButtonLable>();
        int index = 0;
        // Scrolls the list back to its start for each newly loaded profile.
        achivmentlistContent.anchoredPosition = Vector2.zero;
        foreach (var element in achivmentElements)
        {
            RectTransform rectTransform = element.GetComponent<RectTransform>();
            if (rectTransform != achivmentlistContent)
            {
                // Every slot is first reset to a gray "Achievement" placeholder and its previous
                // icon is removed, so icons from an earlier profile never stay. For example, with
                // 3 ids and 5 slots, slots 0 to 2 get icons and slots 3 and 4 keep the
                // placeholder.
                Text lableText = element.lableText;
				if (lableText != null)
				{
					lableText.text = "Achievement";
					lableText.rectTransform.anchoredPosition = Vector3.zero;
					lableText.color = Color.gray;
					lableText.enabled = true;
				}
                
				Transform subChild = rectTransform.Find("Achievement");
                if (subChild)
                {
                    Destroy(subChild.gameObject);
                }

                if (index < achivments.Count)
                {
                    // Ids are cast to int. An unknown id or a missing prefab leaves the
                    // placeholder in place, but the slot is still activated.
                    AchivmentDataClass achivment = ShareResource.GetAchivmentWithId((int)achivments[index]);
                    if (achivment != null && achivment.ui_perfab != null)
                    {
                        if (lableText != null)
                        {
                            // The title moves 65 units down, under the icon, and turns white.
                            lableText.rectTransform.anchoredPosition = new Vector2(0, -65);
                            lableText.color = Color.white;
                            lableText.text = achivment.title_en;
                        }
                        GameObject go = Instantiate(achivment.ui_perfab);
                        go.name = "Achievement";
                        go.transform.SetParent(rectTransform.transform);
                        RectTransform rect = go.GetComponent<RectTransform>();
                        rect.anchorMin = Vector2.zero;
                        rect.anchorMax = Vector2.one;
                        rect.sizeDelta = Vector2.zero;
                        rect.anchoredPosition = Vector2.zero;
                        // localPosition is set after anchoredPosition, so the icon ends up 20
                        // units above the slot centre, at 0.55 scale.
                        rect.localPosition = new Vector3(0,20,0);
                        rect.localScale = Vector3.one * 0.55f;
                    }
                    rectTransform.gameObject.SetActive(true);
                }

                // The index only advances for real slots, so skipping the content object does not
                // shift which id goes to which slot.
                index++;
            }
        }
    }

    public void RequestFrind()
    {
        AudioManager.PlayFxClip("Exit", 0.6f);
        GameNetwork.FriendRequest(currentAccountId);
        var frindRequestBtn = elements.GetElement("RequestFrind");
        MessageBox.ShowShortMessage("Request sent", frindRequestBtn.transform.position);
        // The button is hidden after sending, so the same request can't be sent twice from this
        // view.
        frindRequestBtn.gameObject.SetActive(false);
    }

    public void ShareProfile()
    {
        StartCoroutine(ShareProfileProcces());
    }

    /// <summary>
    /// This overload takes leaderboard data and leaves the window open. The parameterless one uses
    /// the loaded ProfileInfo and then closes the window.
    /// </summary>
    public void RequestMatch(LeaderBoardUserData userData)
    {
        AudioManager.PlayFxClip("Exit", 0.6f);
        RequestMatchManager.p.StartRequest(userData);
    }
    public void RequestMatch()
    {
        AudioManager.PlayFxClip("Exit", 0.6f);
        RequestMatchManager.p.StartRequest(currentProfileInfo);
        Close();
    }

    public void RemoveFriend()
    {
        AudioManager.PlayFxClip("Exit", 0.6f);
        GameNetwork.FriendRemove(currentAccountId);
        elements.GetElement("UnFriend").SetActive(false);
    }

    /// <summary>
    /// The request packet carries accountId and isBot. The coroutine yields until the reply arrives
    /// and then hands the parsed ProfileInfo to OnGetProfileData. The two-second wait for other
    /// accounts comes after the display, and nothing follows it inside the coroutine.
    /// </summary>
    IEnumerator GetAccountProfile(long accountId, bool isBot = false)
    {
        likePanle.gameObject.SetActive(false);
        DataFrame packet = new DataFrame();
        packet.SetValue("accountId", accountId);
        packet.SetValue("isBot", isBot);

        MakeRequest request = new MakeRequest("GetAccountProfile", packet);
        yield return request.Yeild();

        DataFrame response = request.GetResponsePacket();
        OnGetProfileData(new ProfileInfo(response));

        if (accountId != GameNetwork.GetAccounId())
        {
            yield return new WaitForSeconds(2f);
        }
    }

    IEnumerator ShareProfileProcces()
    {
        // The native share sheet is opened only on Android and iOS. The confirmation box still
        // appears 3 seconds later on any platform.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            SocialUtility.ShareText("Visit my profile in tankTotank game \n We can paly to gather !! /n http://www.studio.example");
        }
        yield return new WaitForSeconds(3f);
        MessageBox.p.Show_CustomButton_Icon(ShareResource.GetSticker("iknowyou"), "Profile Sharing Successful", "Now your friend can find your profile", "Ok", "", MessageBox.Close);

    }

    public void Report()
    {
        AudioManager.PlayFxClip("Exit", 0.6f);
        // ReportAccount is sent only from the Report button's callback, using the account id held
        // when that button is clicked.
        MessageBox.p.Show_CustomButton_Icon(ShareResource.GetSticker("report"), "Report ID!", "Cheating, Unfair or Unsettling Behaviour?"
           , "Report", "Cancel", () => { GameNetwork.ReportAccount(currentAccountId); });
    }

    private void OnDestroy()
    {
        StopAllCoroutines();
    }
}

/// <summary>
/// Built from the GetAccountProfile response frame, one field per key. The tank data comes from a
/// JSON string that can take two shapes.
/// </summary>
public class ProfileInfo
{
    public long accountId;
    public string nikename;
    public string platformName;
    public string email;
    public string region;
    public long coins;
    public long gem;
    public Avatar avatar;
    public List<TankData> tanksData { get; set; }
    public int level;
    public int xp;
    public bool isOnline;
    public string modStatus;
    public int totalPlay;
    public int totalCup;
    public int leagueCup;
    public int totalWon;
    public int totalLose;
    public bool hasGameRequest;
    public bool canRequestMatch;
    public int currentTankId;

    public JArray achivment;

    public ProfileInfo(DataFrame profileData)
    {
        accountId = profileData.GetLong("accountId");
        nikename = profileData.GetString("nikename");
        platformName = profileData.GetString("platform");
        modStatus = profileData.GetString("modeStatus");
        region = profileData.GetString("region");
        coins = profileData.GetLong("coins");
        gem = profileData.GetLong("gems");
        // The avatar id arrives as a string. A non-numeric value makes int.Parse throw out of the
        // constructor.
        avatar = new Avatar(int.Parse(profileData.GetString("avatar")));
        email = "";
        level = profileData.GetInt("level");
        xp = profileData.GetInt("experience");
        totalCup = profileData.GetInt("totalCup");
        leagueCup = profileData.GetInt("cup");
        isOnline = profileData.GetBoolean("isOnline");
        totalPlay = profileData.GetInt("totalPlay");
        totalWon = profileData.GetInt("totalWon");
        totalLose = profileData.GetInt("totalLose");
        // Stays 0 unless the tank JSON carries selectedIndex.
        currentTankId = 0;
        canRequestMatch = profileData.GetBoolean("canRequestMatch");

        tanksData = new List<TankData>();

        // With selectedIndex, each entry in the "tanks" array becomes an unlocked TankData.
        // Without it, the whole string is read as one tank. Any exception keeps the tanks added so
        // far, and currentTankId stays 0 if it hits before selectedIndex is read.
        try
        {
            JObject tankPacket = JObject.Parse(profileData.GetString("tankData"));

            if (tankPacket["selectedIndex"] != null)
            {
                foreach (JObject tankJson in (JArray)tankPacket["tanks"])
                {
                    TankData tankData = new TankData(tankJson.ToString());
                    tankData.isUnlock = true;
                    tanksData.Add(tankData);
                }
                currentTankId = (int)tankPacket["selectedIndex"];
            }
            else
            {
                TankData tankData = new TankData(profileData.GetString("tankData"));
                tankData.isUnlock = true;
                tanksData.Add(tankData);
            }

        }
        catch { }

        // Parsed outside the try, so malformed achievement JSON throws from the constructor.
        achivment = JArray.Parse(profileData.GetString("achivments"));
        hasGameRequest = profileData.GetBoolean("hasGameRequest");
    }
}
