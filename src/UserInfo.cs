/*
 * Fills one player's panel in a match: name, avatar, flag, level, a coin counter with sliders, a
 * chat bubble and the last shot's angle and power. Coins use two values. targetCoins is the latest
 * amount and coinSlider jumps to it, while coins trails behind and the coinEffect coroutine counts
 * it up or down, driving the label and coinEffectSlider. Chat text goes through the ShowMessage
 * overloads, which either drive the bubble's animator or toggle its object, and HideMessage can
 * schedule the close. Child elements such as the email, message text and background are looked up
 * by name on each access.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using TMPro;

public class UserInfo : MonoBehaviour
{
    public Image avatar;
    public TextMeshProUGUI name;
    public TextMeshProUGUI coin;
    public Text gem;
    public Image levelIcon;
    public TextMeshProUGUI level;
    public Slider timerSlider;
    public Slider coinSlider;
    public Slider coinEffectSlider;
    public Slider extraCoinSlider;
    public RectTransform lastFireInfo;
    public Animator timerAnimator;
    int coins;
    int targetCoins;
    public bool winner;
    public Text email
    {
        get
        {
            return transform.Find("Email").GetComponent<Text>();
        }
    }

    public TextMeshProUGUI message
    {
        get
        {
            // Searched by name under messagebox on every read rather than cached.
            return Utility.FindDeepChilld(messagebox.transform, "Message").GetComponent<TextMeshProUGUI>();
        }
    }
    public Image backGr
    {
        get
        {
            return Utility.FindDeepChilld(messagebox.transform, "BackGr").GetComponent<Image>();
        }
    }



    public GameObject messagebox;
    Animator messageBoxAnimator;

    public Image flag;
    public ProgressBar winnProgress;
    public UITurnCounter uiTurnInfo;
    
    void Awake()
    {
        if (messagebox)
        {
            messageBoxAnimator = messagebox.GetComponent<Animator>();
        }
    }
    // Use this for initialization
    void Start()
    {
        
       
        if (lastFireInfo != null)
            lastFireInfo.gameObject.SetActive(false);

        if (coinSlider != null)
        {
            coinSlider.maxValue = Match.GetMatchCoins();
        }

        if (coinEffectSlider != null)
        {
            coinEffectSlider.maxValue = Match.GetMatchCoins();
        }
    }

    public void SetInfo(MatchPlayer playerInfo)
    {
        name.text = playerInfo.playerName;
        playerInfo.playerAvatar.SetAvatarToImage(avatar);

        level.text = playerInfo.level.ToString();
        coinSlider.maxValue = Match.GetMatchCoins();
        // The extra slider covers the range from one to two times the match coins and starts
        // hidden.
        extraCoinSlider.minValue = Match.GetMatchCoins();
        extraCoinSlider.maxValue = Match.GetMatchCoins()*2;
        extraCoinSlider.gameObject.SetActive(false);

        // Forced, so the counter shows the league coins at once without the counting effect.
        ApplyCoins(Match.GetLeagueCoins(),true);
        flag.sprite = FlagResurces.CodeToSprite(playerInfo.regionCode);
        levelIcon.color = ShareResource.LevelToColor(playerInfo.level);
    }
    public void SetWinCount(int value)
    {
        winnProgress.SetValue(value);
    }
    public void HideWinProgress()
    {
        winnProgress.gameObject.SetActive(false);
    }

    public T GetElement<T>(string elementName)
    {
        GameObject element = Utility.FindDeepChilld(transform, elementName);
        if (element != null)
        {
            return element.GetComponent<T>();
        }
        // Returns default(T), which is null for reference types, when no descendant has that name.
        return default(T);

    }

    public void ShowMessage(string msg, float duration)
    {

        // Wraps plain text in a chat message with the default background and id -1, then schedules
        // the close after duration seconds.
        ShowMessage(new ChatMessage() {backImage=ShareResource.instance.defaultChatBackImage, id = -1, en_message = msg });
        HideMessage(duration);
    }
    public void ShowMessage(string msg)
    {

        ShowMessage(new ChatMessage() { backImage = ShareResource.instance.defaultChatBackImage, id = -1, en_message = msg });
    }
    public void ShowMessage(ChatMessage msg)
    {
        message.text = msg.en_message; ;
        backGr.sprite = msg.backImage;

        if (messageBoxAnimator)
        {
            messageBoxAnimator.SetBool("show", true);
        }
        else
        {
            messagebox.SetActive(true);
        }

        // Asks components on the bubble to run SetSize after the text changes; with
        // DontRequireReceiver no error is raised when none has it.
        messagebox.SendMessage("SetSize", SendMessageOptions.DontRequireReceiver);

    }
    public void ShowMessage(ChatMessage msg, float duration)
    {
        ShowMessage(msg);
        HideMessage(duration);
    }
    public void HideMessage()
    {
        if (messageBoxAnimator)
        {
            messageBoxAnimator.SetBool("show", false);
        }
        else
        {
            messagebox.SetActive(false);
        }
    }
    public void HideMessage(float delay)
    {

        // Cancelling first means only the latest delay counts: calling with 3 and then 1 second
        // closes the bubble after 1 second.
        if (IsInvoking("HideMessage"))
        {
            CancelInvoke("HideMessage");
        }
        Invoke("HideMessage", delay);
    }

    public void SetNewFireInfo(string angle, string power)
    {
        if (lastFireInfo != null)
        {
            GameObject fireInfo = lastFireInfo.gameObject;
            fireInfo.SetActive(true);
            fireInfo.GetComponent<Animator>().Play("Shake");
            Utility.FindDeepChilld(fireInfo.transform, "AngleValue").GetComponent<TextMeshProUGUI>().text = angle;
            Utility.FindDeepChilld(fireInfo.transform, "PowerValue").GetComponent<TextMeshProUGUI>().text = power;
        }
    }
    public void ApplyCoins(int value, bool force = false)
    {
        if (force)
        {
            // A forced value sets both targetCoins and coins, so lastCoin below equals value and
            // no effect starts.
            targetCoins = value;
            coins = value;
            coin.text = value.ToString();
            coinEffectSlider.value = value;
            coinSlider.value = value;
        }
        int lastCoin = targetCoins;
        targetCoins = value;
        // Unforced changes start the counting coroutine. coinSlider below jumps to the target
        // while the label and effect slider follow.
        if (lastCoin != value)
        {
            OnCoinChange();
        }

        if (coinSlider != null)
        {
            coinSlider.value = targetCoins;
        }

    }
    void OnCoinChange()
    {
        StartCoroutine(coinEffect());
    }

    public IEnumerator coinEffect()
    {
        // The effect slider starts at the displayed amount and holds there for one second before
        // counting begins.
        coinEffectSlider.value = coins;
        yield return new WaitForSeconds(1f);

        while (coins != targetCoins)
        {
            // Counts at a speed of one league coin amount per second, rounded to whole coins each
            // frame, and by at least one coin a frame so a small step still reaches the target.
            coins = Mathf.RoundToInt(Mathf.MoveTowards(coins, targetCoins, Mathf.Max(1f, Time.deltaTime * Match.GetLeague().GetCoin())));
            if (coin != null)
            {
                coin.text = coins.ToString();
            }
            if (coinEffectSlider != null)
            {
                coinEffectSlider.value = coins;
            }
            yield return null;
        }
    }
    public void SetLevel(int value)
    {
        levelIcon.color = ShareResource.LevelToColor(value);
        level.text = value.ToString();
    }

    void Update()
    {
        if (!GameManager.P.isMenu && timerSlider != null)
        {
            // The gradient is read in reverse: a full slider takes colour 0, and a quarter-full
            // one takes 0.75.
            timerSlider.fillRect.GetComponent<Image>().color = ShareResource.instance.timerColor.Evaluate(1 - timerSlider.value);
        }
    }
}
