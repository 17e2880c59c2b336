using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One leaderboard row. The league list shows cups, the others coins. Pressing the row opens the
/// player's profile; the match button, shown on other players' rows, starts a match request.
/// Show and Hide fade through a CanvasGroup, so the pinned row keeps its place while hidden.
/// </summary>
public class LeaderBoardUISlot : MonoBehaviour
{
    public TextMeshProUGUI rankText;
    public Image rankIcon;
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI levelText;
    public TextMeshProUGUI valueText;
    public Image avatar;
    public Image flag;
    public Image onlineIcon;
    public Button profileButton;
    public Button requestMatchButton;

    LeaderBoardUserData data;
    CanvasGroup canvasGroup;

    public void SetInfo(LeaderBoardUserData data, LeaderBoardUI.ListType listType)
    {
        this.data = data;
        rankText.text = data.rank.ToString();
        // Ranks with an icon (the top ones) show it in place of the number.
        Sprite rankSprite = ShareResource.GetIconRank(data.rank - 1);
        rankIcon.gameObject.SetActive(rankSprite != null);
        rankText.gameObject.SetActive(rankSprite == null);
        if (rankSprite != null)
        {
            rankIcon.sprite = rankSprite;
        }
        nameText.text = data.nikename;
        levelText.text = data.level.ToString();
        valueText.text = listType == LeaderBoardUI.ListType.League ? data.cup.ToString() : Utility.SeparatThousands(data.coins);
        if (data.avatar != null)
        {
            data.avatar.SetAvatarToImage(avatar);
        }
        flag.sprite = FlagResurces.CodeToSprite(data.region);
        onlineIcon.enabled = data.isOnline;

        // Rows are made fresh for each list, but the pinned row is reused, so listeners are
        // cleared first.
        profileButton.onClick.RemoveAllListeners();
        profileButton.onClick.AddListener(OpenProfile);
        requestMatchButton.onClick.RemoveAllListeners();
        bool isMe = data.accountId == GameNetwork.GetAccounId();
        requestMatchButton.gameObject.SetActive(!isMe);
        if (!isMe)
        {
            requestMatchButton.onClick.AddListener(RequestMatch);
        }
    }

    void OpenProfile()
    {
        ProfileUI.GetInstatnce().ShowUserProfile(data.accountId);
    }

    void RequestMatch()
    {
        ProfileUI.GetInstatnce().RequestMatch(data);
    }

    public void Show()
    {
        GetCanvasGroup().alpha = 1;
        GetCanvasGroup().blocksRaycasts = true;
    }

    public void Hide()
    {
        GetCanvasGroup().alpha = 0;
        GetCanvasGroup().blocksRaycasts = false;
    }

    public RectTransform GetRecTransform()
    {
        return GetComponent<RectTransform>();
    }

    /// <summary>
    /// Added when missing, because Hide can run before the row has woken.
    /// </summary>
    CanvasGroup GetCanvasGroup()
    {
        if (canvasGroup == null)
        {
            canvasGroup = GetComponent<CanvasGroup>();
            if (canvasGroup == null)
            {
                canvasGroup = gameObject.AddComponent<CanvasGroup>();
            }
        }
        return canvasGroup;
    }
}
