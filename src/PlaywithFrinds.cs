/*
 * Backs the play-with-friends menu. It shows the logged-in player's nickname and avatar, or
 * "Player 1" when not logged in. It starts an offline two-player match in a fixed level, and on
 * mobile it shares an invite link. Sharing sets a flag, so when the app resumes from pause a
 * thank-you message box is shown once and the flag is cleared.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlaywithFrinds : MonoBehaviour
{

    bool shareReferalLink = false;

    public UserInfo leftPlayer;
    public UserInfo rightPlayer;

    public static PlaywithFrinds p;

    private void Awake()
    {
        p = this;

    }
    // Use this for initialization
    void Start()
    {

    }

    public void RefreshUI()
    {
        if (GameNetwork.IsLogin())
        {
            leftPlayer.name.text = GameNetwork.instance.GetNickname();
            GameNetwork.instance.GetAvatar().SetAvatarToImage(leftPlayer.avatar);
        }
        else
        {
            leftPlayer.name.text = "Player 1";
        }


    }

    public void OnMenuOpen()
    {
         // This method has the name that Menu.Open broadcasts with SendMessage, so it runs when a
         // Menu on the same object opens.
         RefreshUI();
        

    }

    /// <summary>
    /// Does nothing until an instance has registered itself in Awake.
    /// </summary>
    public static void Refresh()
    {
        if(p != null)
        p.RefreshUI();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void PlayOffline()
    {
        // The game mode and the offline match are set up before the scene load is started.
        GameStaticData.data.gameMode = GameMode.OfflineTowPlayer;
        Match.MakeOffline();

        AnalyticsManager.DesignEvent(AnalyticsManager.Event.Button, AnalyticsManager.Event.PracticeOffline_Menu);


        LevelManager.LoadScene("level_OldDesert", true, true);
    }

    public void ShareInvateLink()
    {
        // Only Android and iPhone builds share the link. On other platforms the call does nothing
        // and the flag stays false.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // The link is inviteLink with the player's uniqId added as the id query parameter.
            string inviteUrl = string.Format("{0}?id={1}", GameNetwork.instance.inviteLink, GameNetwork.instance.uniqId);
            string shareText = "Hi! \nTap on this link to join me in Tank to Tank for some intense short burst battles. Free to play! \nUsing This Link Will Get Us Both Extra Gems!" + " \n " + inviteUrl;

            GameNetwork.Hold();
            SocialUtility.ShareText(shareText);

            shareReferalLink = true;
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // pauseStatus false means the app has just resumed. Clearing the flag afterwards keeps the
        // box from showing again on later resumes.
        if (!pauseStatus && shareReferalLink)
        {
            MessageBox.p.Show_CustomButton_Icon(ShareResource.GetSticker("lovegem"), "Thank You", "You And Your Friend Will Receive Extra Gems As Soon As They Tap On The Invite Link With The Game Installed!", "OK",string.Empty, () =>
            {
                MessageBox.Close();
            },null);


            shareReferalLink = false;

        }
    }
}
