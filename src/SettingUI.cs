/*
 * A settings panel that refreshes each time it is enabled. It scrolls to the top, colours the
 * music and sound toggles from ShareResource, shows the version and unique id, and rebinds each
 * account button according to whether an account is linked. Linking first asks
 * SocialAccountManager for an existing game account, and the user can switch to that account's
 * login token if one is found. Otherwise the social service is linked and the panel refreshed.
 * Unlinking asks for confirmation and refreshes on success.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SettingUI : MonoBehaviour
{
    public ScrollRect scroll;
    public Button musicButton, audioFxButton;
    public CustomButton googleButton, gameCenterButton, onlineStatusButton, faceBookButton, uniqueIdButton;
    public Color activeColor, deActiveColor;
    public TextMeshProUGUI versionText;

    private void Start()
    {
        // Hides the whole row (the button's parent) on other platforms; in the Windows editor both
        // rows stay visible.
        if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.WindowsEditor)
            googleButton.transform.parent.gameObject.SetActive(false);

        if (Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.WindowsEditor)
            gameCenterButton.transform.parent.gameObject.SetActive(false);
    }
    void Update()
    {

    }
    private void OnEnable()
    {
        Refresh();
    }

    /// <summary>
    /// Flips the stored state, then refreshes so that the button colour matches it.
    /// </summary>
    public void ToggleAudioFx()
    {
        ShareResource.SetAduioFxState(!ShareResource.aduioFxActive);
        Refresh();
    }
    public void ToggleMusic()
    {
        ShareResource.SetMusicState(!ShareResource.musicActive);
        Refresh();
    }
    void Refresh()
    {
        scroll.verticalNormalizedPosition = 1;

        musicButton.GetComponent<Image>().color = ShareResource.musicActive ? activeColor : deActiveColor;

        audioFxButton.GetComponent<Image>().color = ShareResource.aduioFxActive ? activeColor : deActiveColor;

        versionText.text = Application.version.ToString();

        // Refresh runs on every enable and after every toggle, so each button's actions are
        // cleared before its handler is added again.
        onlineStatusButton.RemoveAllActions();
        onlineStatusButton.AddOnClickAction(ChangeOnlineStatus);

        uniqueIdButton.Setlable(GameNetwork.instance.uniqId);
        uniqueIdButton.RemoveAllActions();
        uniqueIdButton.AddOnClickAction(OnClickUniqueId);

        faceBookButton.RemoveAllActions();
        faceBookButton.AddOnClickAction(Link_FaceBook);

        googleButton.RemoveAllActions();
        // The label and click action follow the link state: a linked account shows its gmail value
        // and unlinks when clicked, otherwise the button shows Login and links when clicked.
        if (GameNetwork.GoogleAccout.exist)
        {
            googleButton.Setlable(GameNetwork.GoogleAccout.gmail);
            googleButton.AddOnClickAction(Remove_GoogleAccount);
        }
        else
        {
            googleButton.Setlable("Login");
            googleButton.AddOnClickAction(Link_GoogleAccount);
        }


        gameCenterButton.RemoveAllActions();
        if (GameNetwork.GameCenterAccount.exist)
        {
            gameCenterButton.Setlable(GameNetwork.GameCenterAccount.mail);
            gameCenterButton.AddOnClickAction(Remove_GameCenterAccount);
        }
        else
        {
            gameCenterButton.Setlable("Login");
            gameCenterButton.AddOnClickAction(Link_GameCenterAccount);
        }
    }
    /// <summary>
    /// GetGameAccount takes three callbacks, and each closes the loader. The first receives a found
    /// account and offers to switch to its login token. The second takes no arguments, links Google
    /// Play services and refreshes on success. The third shows the error beside the button.
    /// </summary>
    public void Link_GoogleAccount()
    {
        MessageBox.p.Show_Loading("wait a moment...", 0);
        SocialAccountManager.GetGameAccount((account) =>
        {
            MessageBox.p.Close_Loading();
            MessageBox.p.Show_CustomButton_Icon(ShareResource.GetSticker("iknowyou"), "Account Found!", "Do you want to replace <color=yellow>" + account.nickName + "</color> with current account?", "Yes", "No",
                () =>
                {
                    GameNetwork.SetLoginToken(account.loginToken);
                },
                MessageBox.Close
              );
        },
        () =>
        {
            MessageBox.p.Close_Loading();
            SocialAccountManager.Link_GooglePlayService(() =>
           {
               Refresh();
           }, (error) =>
           {
               MessageBox.ShowShortMessage(string.Format("<color=red>{0}</color>", error), googleButton.transform.position + Vector3.left * 30, 3);
           });
        },
        (error) =>
        {
            MessageBox.p.Close_Loading();
            MessageBox.ShowShortMessage(string.Format("<color=red>{0}</color>", error), googleButton.transform.position + Vector3.left * 30, 3);
        });
    }
    /// <summary>
    /// Follows the same flow as Link_GoogleAccount, but links Apple Game Center and places errors
    /// beside the Game Center button.
    /// </summary>
    public void Link_GameCenterAccount()
    {
        MessageBox.p.Show_Loading("wait a moment...", 10);
        SocialAccountManager.GetGameAccount((account) =>
        {
            MessageBox.p.Close_Loading();
            MessageBox.p.Show_CustomButton_Icon(ShareResource.GetSticker("iknowyou"), "Account Found!", "Do you want to replace <color=yellow>" + account.nickName + "</color> with current account?", "Yes", "No",
                () =>
                {
                    GameNetwork.SetLoginToken(account.loginToken);
                },
                MessageBox.Close
              );
        },
        () =>
        {
            MessageBox.p.Close_Loading();
            SocialAccountManager.Link_AppleGameCenter(() =>
           {
               Refresh();
           }, (error) =>
           {
               MessageBox.ShowShortMessage(string.Format("<color=red>{0}</color>", error), gameCenterButton.transform.position + Vector3.left * 30, 3);
           });
        },
        (error) =>
        {
            MessageBox.p.Close_Loading();
            MessageBox.ShowShortMessage(string.Format("<color=red>{0}</color>", error), gameCenterButton.transform.position + Vector3.left * 30, 3);
        });
    }

    /// <summary>
    /// Unlinks only after the dialog's first button is pressed; on success it shows a note and
    /// refreshes, so the button goes back to Login.
    /// </summary>
    public void Remove_GoogleAccount()
    {
        MessageBox.p.Show_CustomButton_Icon(ShareResource.GetSticker("exit"), "Logout GameCenter", "Are you sure?", "Logout", "Cancel", () =>
        {
            SocialAccountManager.UnLink_GooglePlayService(() =>
              {
                  MessageBox.ShowShortMessage("<color=green>Logout Success</color>", googleButton.transform.position + Vector3.left * 30, 3);
                  Refresh();
              }, null);
        }, MessageBox.Close);
    }
    public void Remove_GameCenterAccount()
    {
        MessageBox.p.Show_CustomButton_Icon(ShareResource.GetSticker("exit"), "Logout GameCenter", "Are you sure?", "Logout", "Cancel", () =>
        {
            SocialAccountManager.UnLink_AppleGameCenter(() =>
              {
                  MessageBox.ShowShortMessage("<color=green>Logout Success</color>", gameCenterButton.transform.position + Vector3.left * 30, 3);
                  Refresh();
              }, null);
        }, MessageBox.Close);
    }

    /// <summary>
    /// These handlers only show a short note, placed to the left of their button.
    /// </summary>
    public void Link_FaceBook()
    {
        MessageBox.ShowShortMessage("comming soon!", faceBookButton.transform.position + Vector3.left * 30, 2);
    }
    public void ChangeOnlineStatus()
    {
        MessageBox.ShowShortMessage("not Available", onlineStatusButton.transform.position + Vector3.left * 40, 2);
    }

    public void OnClickUniqueId()
    {
        MessageBox.ShowShortMessage("copy to clipboard", uniqueIdButton.transform.position + Vector3.left * 40, 2);
    }

}
