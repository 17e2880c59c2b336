/*
 * First-login scene controller: Start opens the login window after a delay, avatar buttons call
 * SetAvatar, and the sex scroll calls OnSelectSex to gate the done button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class FirstLogin_Scene : MonoBehaviour
{
    public WindowsOpener firstLoginWindow;
    public WindowsOpener firstInfoWindow;
    public GameObject avatarList;
    public TextMeshProUGUI loadingText;
    public ScrollRectSnap leftAgeNumberList;
    public ScrollRectSnap rightAgeNumberList;
    public ScrollRectSnap sexSelectScroll;
    public Button doneBtn;

    public bool openInfoPanel = true;

    public IEnumerator Start()
    {
        // Waits one second and then to the end of that frame before opening the window.
        yield return new WaitForSeconds(1);
        yield return new WaitForEndOfFrame();
        firstLoginWindow.Open();
    }

    public void SetAvatar(int avatarId)
    {
        // The chosen id goes to GameNetwork, and the avatar list is hidden.
        Avatar avatar = new Avatar(avatarId);
        GameNetwork.instance.SetAvatar(avatar);
        avatarList.SetActive(false);
    }

    public void OnSelectSex()
    {
        string spName = sexSelectScroll.GetFocusedItem().name;
        // Only a focused item named "M" or "F" enables the done button; any other focused item
        // disables it.
        if(spName == "M" || spName == "F")
        {
            doneBtn.interactable = true;
        }
        else
        {
            doneBtn.interactable = false;
        }
    }
    public void OnFocuse()
    {

    }


}
