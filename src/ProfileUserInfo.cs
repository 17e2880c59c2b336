/*
 * Fills the profile header from a ProfileInfo: name, platform icon, coins, gems, avatar, level, XP
 * bar, the online dot and the match-request button. It also gives lazy, cached access to named
 * child elements through an ElementRefrence component.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ProfileUserInfo : MonoBehaviour
{
    public TextMeshProUGUI userName;
    public TextMeshProUGUI coin;
    public TextMeshProUGUI gem;
    public TextMeshProUGUI level;
    public Image onineStatus;
    public Image levelIcon;
    public Image avatar;
    public Slider xpSlider;
    public TextMeshProUGUI xp;
    public Image platformIcon;
    public Button matchBtn;
    ElementRefrence elementRefrence;

    public void SetInfo(ProfileInfo info)
    {
        // The nickname goes through ArabicFixer before display.
        userName.text = ArabicSupport.ArabicFixer.Fix(info.nikename);
        platformIcon.sprite = ShareResource.GetPlatformIcon(info.platformName);
        platformIcon.gameObject.SetActive(true);

        coin.text = Utility.SeparatThousands(info.coins);
        gem.text = Utility.SeparatThousands(info.gem);

        info.avatar.SetAvatarToImage(avatar);

        // The slider's maximum and the "xp / max" label both come from GetMaxExperience for the
        // current level.
        xpSlider.maxValue = ShareResource.GetMaxExperience(info.level);
        xpSlider.value = info.xp;

        xp.text = info.xp + " <size=18> / </size> " + ShareResource.GetMaxExperience(info.level);
        level.text = info.level.ToString();

        levelIcon.color = ShareResource.LevelToColor(info.level);

        // The dot shows only when the player is online. It is yellow when modStatus is exactly
        // "Game" and green otherwise.
        onineStatus.enabled = info.isOnline;
        onineStatus.color = info.modStatus == "Game" ? Color.yellow : Color.green;
        if (matchBtn)
        {
            // Old listeners are cleared first so repeated SetInfo calls don't stack handlers. The
            // button then takes one of three states. If a match can't be requested, it gets the
            // alert colour and a refusal message. If a request is already pending, it gets the
            // muted colour and a wait message. Otherwise it gets the success colour and a click
            // calls ProfileUI.RequestMatch.
            matchBtn.onClick.RemoveAllListeners();
            if (info.canRequestMatch)
            {
                if (info.hasGameRequest)
                {
                    matchBtn.targetGraphic.color = ShareResource.GetColor("muted");
                    matchBtn.onClick.AddListener(() => { MessageBox.ShowShortMessage("Already sent. Please wait...", matchBtn.transform.position, 2); });
                }
                else
                {
                    matchBtn.targetGraphic.color = ShareResource.GetColor("success");
                    matchBtn.onClick.AddListener(ProfileUI.GetInstatnce().RequestMatch);
                }
            }
            else
            {
                matchBtn.targetGraphic.color = ShareResource.GetColor("alert");
                matchBtn.onClick.AddListener(() => { MessageBox.ShowShortMessage("you can't send request to this player!", matchBtn.transform.position, 2); });
            }
        }
    }

    /// <summary>
    /// The ElementRefrence is looked up once and cached, and added to the object if none exists.
    /// The non-generic overload below repeats the same lookup.
    /// </summary>
    public T GetElement<T>(string name)
    {
        if (elementRefrence == null)
        {
            elementRefrence = GetComponent<ElementRefrence>();
            if (elementRefrence == null)
            {
                elementRefrence = gameObject.AddComponent<ElementRefrence>();
            }
        }
        return elementRefrence.GetElement<T>(name);
    }

    public GameObject GetElement(string name)
    {
        if (elementRefrence == null)
        {
            elementRefrence = GetComponent<ElementRefrence>();
            if (elementRefrence == null)
            {
                elementRefrence = gameObject.AddComponent<ElementRefrence>();
            }
        }
        return elementRefrence.GetElement(name);
    }

    public void SendRequest()
    {

    }
}
