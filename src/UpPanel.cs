/*
 * Drives the top bar of the menus: coin and gem counters, the player's name, avatar, level and
 * experience bar, an unread-message badge and the spin button badges. A static P points at the
 * most recently awakened panel, so other code can call the static Refresh, ForceRefresh and
 * OnChange methods without a reference. The displayed amounts live in the coins and gems fields.
 * OnChangeCoins and OnChangeGems start a coroutine that walks those fields toward a new total each
 * frame and redraws both labels through RefreshCurrency. Profile data is read from GameNetwork
 * only when logged in.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using TMPro;
using System;

public class UpPanel : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it refers to the latest instance. Refresh checks it for null, while
    /// ForceRefresh, AutoRefresh, ChangeCoins and ChangeGems dereference it directly and need an
    /// awakened panel.
    /// </summary>
    public static UpPanel P;
    public Button back;
    public Button setting;
    public TextMeshProUGUI coin;
    public TextMeshProUGUI gem;
    public TextMeshProUGUI userName;
    public Image avatar;
    public Image levelIcon;
    public Slider xpSlider;
    public TextMeshProUGUI xp;
    public TextMeshProUGUI level;
    public BadgeUI messageBadge;
    public TextMeshProUGUI spinBadgeCount;
    public GameObject spinBadge;
    public GameObject freeSpinBadge;
    public TextMeshProUGUI spinTimerText;
    public GameObject spinTimer;
    /// <summary>
    /// These are the amounts currently displayed, not the authoritative totals; the change effects
    /// move them gradually toward the target.
    /// </summary>
    double coins;
    double gems;
    Animator animator;
    Coroutine coinEffect;
    Coroutine gemEffect;
    public AudioClip coinsAudioEffect;
    public UISpin uiSpin;
    /// <summary>
    /// Static, so it survives scene loads. The first RefreshSpinBadge call clears it in either
    /// branch, and the automatic spin popup can only open on that first call.
    /// </summary>
    static bool checkFreeSpinFlag=true;
    public Color earnCoins_color = Color.green;
    public Color useCoins_color = Color.red;
    private void Awake()
    {
        P = this;
        animator = GetComponent<Animator>();
        
            // At Awake the coins and gems fields are still 0, so the labels show 0 until Start
            // loads the real values when logged in.
            RefreshSpinBadge();
            Refresh();
        
    }
    float timer = 0;
    public bool autoRefresh = true;
    void Start()
    {
        if (GameNetwork.IsLogin())
        {
            RefreshBadges();
            coins = GameNetwork.GetOnlineCoins(true);
            gems = GameNetwork.GetGem();
            RefreshCurrency();
        }
        else
        {
            userName.SetText("Player 1");
        }
    }
    private void OnEnable()
    {

        // Paired with the removal in OnDisable, so a disabled or destroyed panel is not called on
        // later scene loads.
        SceneManager.sceneLoaded += SceneManager_sceneLoaded;

    }
    private void OnDisable()
    {
        SceneManager.sceneLoaded -= SceneManager_sceneLoaded;
    }

    private void SceneManager_sceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (LevelManager.GetActiveScene().name == "Result")
        {
            Debug.Log("In Result Scene");
        }
    }

    public void RefreshCurrency()
    {
        if (GameNetwork.instance == null)
            return;

        ChangeCoins(coins);
        ChangeGems(gems);
    }
    public static void ForceRefresh()
    {
        // Sets the display value directly, so the coin label jumps to the online total without the
        // counting animation.
        P.coins = GameNetwork.GetOnlineCoins(true);
        Refresh();
    }
    public void RefreshProfile()
    {
        if (!GameNetwork.IsLogin())
            return;
        userName.text = GameNetwork.instance.GetNickname();
        level.text = GameNetwork.GetLevel().ToString();
        levelIcon.color = ShareResource.LevelToColor(GameNetwork.GetLevel());
        xp.text = GameNetwork.GetExperience() + " <size=18> / </size> " + GameNetwork.GetMaxExperience();
        // Slider clamps its value to its range, so the maximum is set before the value; the other
        // order could cut the value to the old maximum.
        xpSlider.maxValue = GameNetwork.GetMaxExperience();
        xpSlider.value = GameNetwork.GetExperience();
        GameNetwork.instance.GetAvatar().SetAvatarToImage(avatar);
    }

    public void ShowProfile()
    {
        if (GameNetwork.IsLogin())
        {
            ProfileUI.GetInstatnce().ShowMyProfile();
        }
        else
        {
            MessageBox.ShowShortMessage("Not available in offline mode!", avatar.transform.position, 2f);
        }
    }
    public void OpenMessages()
    {
        if (GameNetwork.IsLogin())
        {
            MessageManager.Open();

        }
        else
        {
            MessageBox.ShowShortMessage("Not available in offline mode!", messageBadge.transform.position, 2f);
        }
    }


    public static void Refresh()
    {
        if(P!=null)
        {
            P.RefreshCurrency();
            P.RefreshProfile();
        }
    }

    public void OnNewMessage()
    {
        RefreshBadges();
    }
    public void RefreshBadges()
    {
        if (messageBadge != null)
        {
            int messageCount = GameNetwork.GetUnReadMessageCount();
            messageBadge.SetInfo(messageCount);

        }
        
    }
    IEnumerator ShowAutoSpin()
    {
        // Runs 0.2 s after the badge refresh, and the panel is opened with autoClose only if it is
        // not already showing.
        yield return new WaitForSeconds(0.2f);
        if(!uiSpin.isShow)
        {
            uiSpin.autoClose = true;
            uiSpin.Show();
        }
    }
    public void RefreshSpinBadge()
    {
        if (UISpin.ExistFreeSpin())
        {
            spinBadge.SetActive(false);
            spinTimer.SetActive(false);
            freeSpinBadge.SetActive(true);
            if (checkFreeSpinFlag)
            {
                StartCoroutine(ShowAutoSpin());
            }
        }
        else
        {
            freeSpinBadge.SetActive(false);
            int spinCount = AdsManager.ReadyAdsCount(Zone.Spin);
            // The count badge appears only when at least one rewarded ad is ready, and the timer
            // only while waiting time remains, though both texts are rewritten every time.
            spinBadge.SetActive(spinCount > 0);

            spinBadgeCount.text = spinCount.ToString();

            TimeSpan remainTimeToGiveReward = AdsManager.GetReamingTime(Zone.Spin);
            spinTimer.SetActive(remainTimeToGiveReward.TotalSeconds > 0);

            spinTimerText.text = new CustomTime(remainTimeToGiveReward.TotalSeconds).ToShortString();
        }
        checkFreeSpinFlag = false;
    }
    public static void AutoRefresh(bool active)
    {
        P.autoRefresh = active;
    }

    public static void ChangeCoins(double value)
    {
        P.coin.text = Utility.SeparatThousands((long)value);
    }
    public void ChangeGems(double value)
    {
        P.gem.text = Utility.SeparatThousands((long)value);
    }


    public static void ForceChangeCoins(long val)
    {
        OnChangeCoins(val);
        
    }
    public static void OnChangeCoins(long coin)
    {

        if (P == null)
            return;
        // Stopping the running effect first keeps two coroutines from moving coins at once; the
        // new one starts from whatever value the old one had reached.
        if (P.coinEffect != null)
            P.StopCoroutine(P.coinEffect);

        P.animator.SetBool("OnChangeCoins", false);
        P.coinEffect = P.StartCoroutine(P.ChangeCoinsEffect(coin));

    }

    public static void OnChangeGems(long gems)
    {

        if (P == null)
            return;
        if (P.gemEffect != null)
            P.StopCoroutine(P.gemEffect);

        P.animator.SetBool("OnChangeGems", false);

        P.gemEffect = P.StartCoroutine(P.ChangeGemsEffect(gems));

    }

    public IEnumerator ChangeGemsEffect(long targetGems)
    {
        yield return new WaitForEndOfFrame();
        double delta = 2 + Math.Abs(targetGems - gems);
        if (gems != targetGems)
        {
            animator.SetBool("OnChangeGems", true);
        }


        AudioManager.PlayAudioFx(coinsAudioEffect, 0.6f, 1f, true, 0f);
        if (targetGems - gems > 0)
        {
            gem.color = earnCoins_color;
        }
        else
        {
            gem.color = useCoins_color;
        }
        while (gems != targetGems)
        {
            gems =MoveToWardLong(gems, targetGems, Time.deltaTime * delta);
            RefreshCurrency();
            yield return new WaitForEndOfFrame();
        }
        gem.color = Color.white;
        gems = targetGems;
        animator.SetBool("OnChangeGems", false);
        yield return null;

    }

    public IEnumerator ChangeCoinsEffect(long targetCoins)
    {

        yield return new WaitForEndOfFrame();
        // The per-second speed is the distance plus 2, fixed at the start, so any change finishes
        // in just under a second. For example, going from 1000 to 1500 gives a delta of 502, about
        // 8.4 coins per frame at 60 fps.
        double delta = 2 + Math.Abs(targetCoins - coins);
        if (coins != targetCoins)
        {
            animator.SetBool("OnChangeCoins", true);
        }


        AudioManager.PlayAudioFx(coinsAudioEffect, 0.6f, 1f, true, 0f);
        if (targetCoins - coins>0)
        {
            coin.color = earnCoins_color;
        }
        else
        {
            coin.color = useCoins_color;
        }
        while (coins != targetCoins)
        {
            coins = MoveToWardLong(coins, targetCoins, Time.deltaTime * delta);
            RefreshCurrency();
            yield return new WaitForEndOfFrame();
        }
        coin.color = Color.white;
        coins = targetCoins;
        animator.SetBool("OnChangeCoins", false);
        yield return null;

    }
    /// <summary>
    /// Steps current toward target by at most maxDelta and lands exactly on target once it is
    /// within reach. For example, 10 toward 4 with a step of 2.5 gives 7.5, then 5, then 4.
    /// </summary>
    double MoveToWardLong(double current, double target,double maxDelta )
    {
        double res;
        if(Math.Abs(target-current)<=maxDelta)
        {
            res= target;
        }
        else
        {
            res = current + Math.Sign(target - current) * maxDelta;
        }
        return res;
    }
}
