/*
 * Tracks whether each of two players has entered a non-empty name, and shows the play button only
 * while both have. Each name-edit handler sets its side's flag, then re-evaluates the button.
 */
using UnityEngine;

public class UIOfflineManager : MonoBehaviour
{

    public bool leftPlayerReady = false;
    public bool rightPlayerReady = false;

    public GameObject platBtn;

    void Start()
    {
              
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnLeftPlayerEditName(string playerName)
    {
        Debug.Log(playerName);

        if (!string.IsNullOrEmpty(playerName))
        {
            leftPlayerReady = true;
        }
        else
        {
            leftPlayerReady = false;
        }

        ChekForReadyToPlay();
    }

    public void OnRightPlayerEditName(string playerName)
    {
        if (!string.IsNullOrEmpty(playerName))
        {
            rightPlayerReady = true;
        }
        else
        {
            rightPlayerReady = false;
        }

        ChekForReadyToPlay();
    }

    /// <summary>
    /// Activates platBtn only when both flags are true and deactivates it otherwise. If no button
    /// is assigned, the flags still update but nothing is shown.
    /// </summary>
    private void ChekForReadyToPlay()
    {
        if(rightPlayerReady && leftPlayerReady)
        {
            if(platBtn != null)
            {
                platBtn.SetActive(true);
            }
        }
        else
        {
            if (platBtn != null)
            {
                platBtn.SetActive(false);
            }
        }
    }

    public void SetLeftAvatar(int avatarId)
    {

    }

    public void SetRighAvatar(int avatarId)
    {

    }
}
