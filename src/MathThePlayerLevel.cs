/*
 * Drives the matchmaking screen. Start fills in the local player's card, shows either a
 * placeholder or the requested opponent, connects the tank previews to render textures and plays
 * the searching loop. When a match arrives, OnMatched sets the static flag, pays the borrowed
 * coins and starts OnMatchedAsync, which waits until MatchFlag is called and then reveals the
 * opponent, plays the match animation, moves the camera, opens the door and drives the tanks
 * forward. The static P and matchFinded fields let OnLeaveOpponent, which has no instance, decide
 * whether to abandon the search.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MathThePlayerLevel : MonoBehaviour
{
    public MatchInfoSlot matchInfoSlot;

    /// <summary>
    /// Holds the most recent instance, assigned in Awake. The static members use it to tell whether
    /// this screen exists.
    /// </summary>
    public static MathThePlayerLevel P = null;

    public Animator matchAniamtor;
    public Animator flashAnimator;

    public Image randomAvatarBorder;
    public GameObject randomAvatar;

    public UserInfo player_Left = null;
    public UserInfo player_Right = null;

    /// <summary>
    /// Static flag reset in Awake and set by OnMatched. OnLeaveOpponent only tears down the search
    /// while it is false.
    /// </summary>
    public static bool matchFinded = false;

    public RawImage leftTankIcon;
    public RawImage leftTankIconShadow;
    public RawImage rightTankIcon;

    public Animator doorAnimator;

    //Camera
    public CameraPoint cam_2;

    public GameObject coinSmaple;
    public Transform coinsAnimationParent = null;


    public Animator leaveBtn;

    public TextMeshProUGUI leagueCoinsText;
    public TextMeshProUGUI leftCoinsText;
    public TextMeshProUGUI rightCoinsText;

    public AudioClip coinFx;
    public AudioClip findingAduioLoop;
    public AudioClip coinAudioLoop;
    public AudioClip matchFindedAudioClip;
    public AudioClip startGameAudioFx;

    public GameObject opponentWaiting;

    private AudioSource audioSource;

    public Text tipText;

    /// <summary>
    /// Set when a tutorial starts in Start. In that case FindMatch is skipped and OnMatched is
    /// scheduled instead.
    /// </summary>
    private bool tutorialMode = false;

    void Awake()
    {
        P = this;
        audioSource = GetComponent<AudioSource>();
        matchFinded = false;

    }

    /// <summary>
    /// Unity runs an IEnumerator Start as a coroutine, so the waits below delay the later reveal
    /// steps without blocking the frame.
    /// </summary>
    IEnumerator Start()
    {
        // Without a GameNetwork instance all player and match setup is skipped, and only the tank
        // textures and the timed audio and tank reveal below still run.
        if (GameNetwork.instance != null)
        {            
            GameNetwork.SetModStatus("Game");
            // The first tutorial wins. The second is considered only when the first is done or the
            // level is above 1. For example, at level 2 with neither tutorial done, the second
            // tutorial starts.
            if (!TutorialManager.IsDoneFirstTutorial() && GameNetwork.GetLevel() <= 1)
            {
                TutorialManager.StartFirstTutorial();
                tutorialMode = true;
            }
            else if (!TutorialManager.IsDoneSecondTutorial() && GameNetwork.GetLevel() <= 2)
            {
                TutorialManager.StartSecondTutorial();
                tutorialMode = true;
            }

            if (tutorialMode)
            {
                // In tutorial mode OnMatched fires after 3 s, but OnMatchedAsync still waits for
                // MatchFlag before it reveals anything.
                Invoke("OnMatched", 3);
            }

            // Invoke looks the method up by name, so renaming showTip breaks the tip.
            Invoke("showTip", 2f);

            AudioManager.SetMusicVolume("garage", 0.2f, 1f);


            //Hide right userInfo
            player_Right.flag.gameObject.SetActive(false);
            player_Right.avatar.gameObject.SetActive(false);

            player_Right.name.text = "?";
            randomAvatar.SetActive(true);
            //Load my userInfo
            matchInfoSlot.Show();
            MatchPlayer my = Match.GetMyPlayer();

            // Only real searches call FindMatch. Tutorials get their match from the scheduled
            // OnMatched.
            if (!tutorialMode)
                Match.FindMatch();

            player_Left.name.text = my.playerName;
            player_Left.flag.sprite = FlagResurces.CodeToSprite(my.regionCode);
            Match.GetMyPlayer().playerAvatar.SetAvatarToImage(player_Left.avatar);
            player_Left.level.text = my.level.ToString();
            if (player_Left.levelIcon != null)
            {
                player_Left.levelIcon.color = ShareResource.LevelToColor(my.level);
            }


            // For a requested match the opponent is known in advance, so the card is filled from
            // the request data and the placeholder is hidden.
            if (Match.GetMatchType() == MatchType.RequestMatch)
            {
                player_Right.name.text = Match.GetRequestMatchData().nickName;
                player_Right.flag.gameObject.SetActive(true);
                Match.GetRequestMatchData().avatar.SetAvatarToImage(player_Right.avatar);
                player_Right.level.text = Match.GetRequestMatchData().level.ToString();
                player_Right.avatar.gameObject.SetActive(true);
                player_Right.flag.sprite = FlagResurces.CodeToSprite(Match.GetRequestMatchData().regionCode);
                randomAvatarBorder.enabled = false;
                randomAvatar.SetActive(false);
                if (opponentWaiting != null)
                {
                    opponentWaiting.SetActive(true);
                }
            }


        }

        if (leftTankIcon != null)
        {
            // Each render texture is sized to its RawImage's rect.
            Vector2 resulation = Utility.GetResulation(leftTankIcon.rectTransform);
            leftTankIcon.texture = UIMatchTankManager.p.GetRenderTexture(resulation, UIMatchTankManager.Positoin.Left);
            if (leftTankIconShadow != null)
            {
                // The shadow displays the same texture as the left icon.
                leftTankIconShadow.texture = leftTankIcon.texture;
            }

        }

        if (rightTankIcon != null)
        {
            Vector2 resulation = Utility.GetResulation(rightTankIcon.rectTransform);
            rightTankIcon.texture = UIMatchTankManager.p.GetRenderTexture(resulation, UIMatchTankManager.Positoin.Right);
        }

        // Timeline: after 0.3 s the looping search sound starts, except for requested matches.
        // After another 0.3 s the left tank appears. After 2 s more, the leave button opens, but
        // only for requested matches.
        yield return new WaitForSeconds(0.3f);
        if (Match.GetMatchType() != MatchType.RequestMatch)
        {
            audioSource.clip = findingAduioLoop;
            audioSource.volume = 0.4f;
            audioSource.loop = true;
            audioSource.Play();
        }

        yield return new WaitForSeconds(0.3f);

        UIMatchTankManager.p.ShowTank(UIMatchTankManager.Positoin.Left);

        yield return new WaitForSeconds(2f);

        if (Match.GetMatchType() == MatchType.RequestMatch)
        {
            OpenLeaveBtn();
        }

    }

    void showTip()
    {
        // Only the English text of the tip is shown.
        var tip = ShareResource.GetRandomTip();
        tipText.text = tip.en_text;
        tipText.GetComponent<Animator>().SetBool("Show", true);
    }

    /// <summary>
    /// True while a matching screen exists; P itself is never cleared.
    /// </summary>
    static bool InMatchThePlayer
    {
        get
        {
            return P != null;
        }
    }


    void OpenLeaveBtn()
    {
        // Opening and closing use separate Animator bools, and closing does not clear "Open".
        leaveBtn.SetBool("Open", true);
    }

    void CloseLeaveBtn()
    {
        leaveBtn.SetBool("Close", true);
    }

    /// <summary>
    /// Spawns 28 coins in three bursts: 10 at 0.01 s intervals with spread 20, then 8 and then 10
    /// at 0.05 s intervals with spread 15. Each wait lasts at least one frame, so the real timing
    /// depends on frame rate.
    /// </summary>
    IEnumerator MakeCoins()
    {
        AudioManager.PlayAudioFx(coinFx, 0.6f, 1, true, 0);
        for (int i = 0; i < 10; i++)
        {
            makeCoin(20f);
            yield return new WaitForSeconds(0.01f);

        }

        for (int i = 0; i < 8; i++)
        {
            makeCoin(15f);
            yield return new WaitForSeconds(0.05f);
        }

        for (int i = 0; i < 10; i++)
        {
            makeCoin(15f);
            yield return new WaitForSeconds(0.05f);
        }

    }
    /// <summary>
    /// Toggled after every coin so consecutive coins alternate between mirrored and unmirrored.
    /// </summary>
    bool flipNext;
    void makeCoin(float spread)
    {
        var coin = Instantiate(coinSmaple, coinsAnimationParent);
        // With spread = 20 a coin lands within ±20 horizontally and ±24 vertically of the parent.
        coin.GetComponent<RectTransform>().localPosition = new Vector3(UnityEngine.Random.Range(-1f, 1f) * spread, UnityEngine.Random.Range(-1.2f, 1.2f) * spread, 0);
        coin.GetComponent<Animator>().speed = UnityEngine.Random.Range(1f, 1.6f);
        coin.transform.localScale = new Vector3(flipNext ? -1 : 1, 1, 1);
        // Because both the coin and its child "g" get the same ±1 x scale, the net x scale of "g"
        // is +1 on every coin.
        coin.transform.Find("g").localScale = new Vector3(flipNext ? -1 : 1, 1, 1);
        // Tints each coin up to 10% toward red. Its alpha starts at 0.
        var color = Color.Lerp(Color.white, Color.red, UnityEngine.Random.Range(0f, 0.1f));
        color.a = 0;
        coin.transform.Find("g").GetComponent<Image>().color = color;
        flipNext = !flipNext;
    }

    /// <summary>
    /// Gate for OnMatchedAsync, set only through MatchFlag.
    /// </summary>
    bool matchFlag = false;

    /// <summary>
    /// Setting matchFinded first means a later OnLeaveOpponent no longer cancels the match.
    /// </summary>
    public void OnMatched()
    {
        matchFinded = true;
        CloseLeaveBtn();
        GameNetwork.PayBorrowCoins(AnalyticsManager.ItemIds.BattleScene);
        StartCoroutine(OnMatchedAsync());
    }


    IEnumerator OnMatchedAsync()
    {
        // Checks once per frame. The yielded value only makes the coroutine wait a frame.
        while (!matchFlag)
        {
            yield return true;
        }
        AudioManager.StopMusic(4);
        MatchPlayer opponnet = Match.GetOpponentPlayer();
        TankData targetTankData = opponnet.tankData;

        UIMatchTankManager.p.ShowTank(targetTankData, UIMatchTankManager.Positoin.Right);

        leagueCoinsText.text = string.Empty;
        // The "#" format turns 0 into an empty string, so a zero coin amount shows nothing.
        rightCoinsText.text = leftCoinsText.text = Match.GetLeagueCoins().ToString("#");

        // A bot opponent selects the bot game mode, and a human opponent selects the two-player
        // mode.
        if (opponnet.isBot)
        {
            GameStaticData.data.gameMode = GameMode.OnlineBot;
        }
        else
        {
            GameStaticData.data.gameMode = GameMode.OnllineTowPlayer;
        }



        if (player_Right != null)
        {
            player_Right.avatar.gameObject.SetActive(true);
            player_Right.flag.gameObject.SetActive(true);
            player_Right.flag.sprite = FlagResurces.CodeToSprite(opponnet.regionCode);
            randomAvatar.SetActive(false);

            if (flashAnimator != null)
            {
                flashAnimator.Play("Flash");
            }

            if (opponentWaiting != null)
            {
                opponentWaiting.SetActive(false);
            }

            player_Right.name.text = opponnet.playerName;
            player_Right.level.text = opponnet.level.ToString();
            opponnet.playerAvatar.SetAvatarToImage(player_Right.avatar);
            // Hides the "Random" placeholder nested anywhere under the right card.
            Utility.FindDeepChilld(player_Right.transform, "Random").gameObject.SetActive(false);
            randomAvatarBorder.enabled = false;

            if (player_Right.levelIcon != null)
            {
                player_Right.levelIcon.color = ShareResource.LevelToColor(opponnet.level);
            }

        }



        // Stops the search loop before the match-found sound plays.
        audioSource.Stop();
        AudioManager.PlayAudioFx(matchFindedAudioClip, 0.4f, 1, true, 0);

        // Reveal timeline: 1.5 s, then the match animation; 3 s, then the camera move and tip
        // hide; 0.5 s, then the door opens and the tanks advance; 1 s, then the in-game SFX volume
        // call.
        yield return new WaitForSeconds(1.5f);

        matchAniamtor.CrossFade("Match", 0.3f);

        yield return new WaitForSeconds(3);
        cam_2.Set();

        tipText.GetComponent<Animator>().SetBool("Show", false);

        yield return new WaitForSeconds(0.5f);
        doorAnimator.Play("Open");

        DeltaMoveTank();

        AudioManager.PlayAudioFx(startGameAudioFx, 0.4f, 1, true, 0);

        yield return new WaitForSeconds(1);
        AudioManager.InGameSfxVolume(0f);
    }

    public void DeltaMoveTank()
    {
        UIMatchTankManager.p.DeltaMoveForward(6, 4);
    }

    /// <summary>
    /// Over 2 seconds (0.5 per second), the league amount counts up from 0 to the match coins while
    /// each player's amount counts down from half of it. For example, with 100 coins after 1 s,
    /// nTime = 0.5, the league shows 50 and each player shows 25.
    /// </summary>
    public IEnumerator NumberAnimating()
    {
        int leagueCoins = Match.GetMatchCoins();
        int playerCoins = Match.GetMatchCoins() / 2;
        float nTime = 0;

        while (nTime < 1)
        {
            // Clamping makes nTime reach exactly 1, which ends the loop with the final values
            // drawn.
            nTime = Mathf.Clamp01(nTime + Time.deltaTime * 0.5f);
            leagueCoinsText.text = (leagueCoins * nTime).ToString("#");
            rightCoinsText.text = leftCoinsText.text = ((1 - nTime) * playerCoins).ToString("#");
            yield return true;
        }

        rightCoinsText.text = leftCoinsText.text = string.Empty;
    }

    public void MatchFlag()
    {
        matchFlag = true;
    }

    /// <summary>
    /// Resets match state and the right-side win count, then loads the scene named by Match.
    /// </summary>
    public void GotoGame()
    {
        Match.Reset();
        GameStaticData.data.right_winCount = 0;
        LevelManager.LoadScene(Match.GetSceneName(), true, true);
    }

    public void Leave()
    {
        // "Wait" only closes the box. "Leave" logs the event, returns the borrowed coins, rejects
        // the request, leaves the match and goes to the main menu.
        MessageBox.p.Show_CustomButton_Icon(ShareResource.GetSticker("report"), "Warning!", "Warning! If you leave this menu, the match will be canceled.", "Wait", "Leave", MessageBox.Close, () =>
        {
            AnalyticsManager.DesignEvent(AnalyticsManager.Event.Action, AnalyticsManager.Event.LeaveInMatchScene);
            GameNetwork.RemoveBorrowCoins();
            RequestMatchManager.RejectMatchRequest();
            Match.Leave();
            LevelManager.LoadScene("MainMenu", true, true);
        });

    }

    /// <summary>
    /// Acts only for requested matches, while a screen exists and before a match has been found. In
    /// that case it undoes the borrow and request, leaves, loads the main menu and shows a message
    /// whose button loads the main menu again.
    /// </summary>
    public static void OnLeaveOpponent()
    {
        if (Match.GetMatchType() == MatchType.RequestMatch)
        {
            if (InMatchThePlayer)
            {
                if (!matchFinded)
                {
                    Match.Leave();
                    GameNetwork.RemoveBorrowCoins();
                    RequestMatchManager.RejectMatchRequest();
                    LevelManager.LoadScene("MainMenu", true, true);
                    MessageBox.p.Show_CustomButton_Icon(ShareResource.GetSticker("sad"), "Opponent left!", "Opponent left try a new match", "Main Menu", "",
                    () =>
                    {
                        LevelManager.LoadScene("MainMenu", true, true);
                    }, null);
                }
            }
        }

    }
}
