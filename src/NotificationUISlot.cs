/*
 * Drives one notification card. SetInfo fills its image, title and text from a
 * NotificationMessage, wires the buttons and may schedule removal. Remove plays a close animation
 * before destroying the card. A button with no callback is hidden, while a button with one runs it
 * and then removes the card.
 */
using UnityEngine;
using TMPro;

public class NotificationUISlot : MonoBehaviour
{
    public Animator uiParentAnimator;
    public UnityEngine.UI.Image icon;
    public TextMeshProUGUI title;
    public TextMeshProUGUI desc;
    public CustomButton okBtn;
    public CustomButton cancelBtn;

    float duration = 0;
    float creatTime = 0;
    public bool blockBackGround = true;
    public void Start()
    {
        // Rich text lets tags in message text render.
        if (desc != null)
        {
            desc.richText = true;
        }
    }
    /// <summary>
    /// The image depends on message type: MatchRequest gets an avatar from AvatarManager,
    /// Archivment embeds the achievement prefab, and Normal uses message.icon when it is set.
    /// </summary>
    public void SetInfo(NotificationMessage message, float duration = 0, System.Action OnOk = null, System.Action OnCancel = null)
    {
        if (message.type == NotificationMessage.MessageType.MatchRequest)
        {
            AvatarManager.GetAvatar(message.icon).SetAvatarToImage(icon);
        }
        if (message.type == NotificationMessage.MessageType.Archivment)
        {
            GameObject ui_archivment = Instantiate(message.achievement.ui_perfab);
            // Parenting under the icon, stretching the anchors from 0 to 1 and setting a zero size
            // makes the prefab fill the icon's rect. The icon image is then turned off so only the
            // prefab shows.
            ui_archivment.transform.parent = icon.transform;
            RectTransform rect = ui_archivment.GetComponent<RectTransform>();
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.sizeDelta = Vector2.zero;
            rect.anchoredPosition = Vector2.zero;
            rect.localScale = Vector3.one;
            icon.enabled = false;
        }
        if (message.type == NotificationMessage.MessageType.Normal)
        {
            if (message.icon != null)
            {
                icon.sprite = message.icon;
            }
        }
        title.text = message.title;
        desc.text = message.message;
        if (OnOk != null)
        {
            if (okBtn != null)
            {
                // Added before Remove, so the callback runs first and the card starts closing
                // afterwards.
                okBtn.AddOnClickAction(OnOk);
                okBtn.AddOnClickAction(Remove);
            }
            else
            {
                Debug.LogWarning("okBtn not foumd in notification slot!");
            }
        }
        else
        {
            if (okBtn != null)
            {
                okBtn.gameObject.SetActive(false);
            }
        }
        if (OnCancel != null)
        {
            if (cancelBtn != null)
            {
                cancelBtn.AddOnClickAction(OnCancel);
                cancelBtn.AddOnClickAction(Remove);
            }
            else
            {
                Debug.LogWarning("cancelBtn not foumd in notification slot!");
            }
        }
        else
        {
            if (cancelBtn != null)
            {
                cancelBtn.gameObject.SetActive(false);
            }
        }
        // A positive duration removes the card on its own after that many seconds, while 0 keeps
        // it until a button is pressed.
        if (duration > 0)
        {
            Invoke("Remove", duration);
        }
    }
    /// <summary>
    /// Sets both labels first and then delegates, so labels go even on buttons the other overload
    /// then hides.
    /// </summary>
    public void SetInfo(NotificationMessage message, float duration = 0, string OkBtnLable = "Ok",
     string CanceleBtnLable = "Cancele", System.Action OnOk = null, System.Action OnCancel = null)
    {
        if (okBtn != null)
        {
            okBtn.Setlable(OkBtnLable);
        }
        if (cancelBtn != null)
        {
            cancelBtn.Setlable(CanceleBtnLable);
        }
        SetInfo(message, duration, OnOk, OnCancel);
    }
    /// <summary>
    /// Triggers the animator's Close when there is one, and destroys the object 0.5 s later so the
    /// animation has time to play.
    /// </summary>
    public void Remove()
    {
        if (uiParentAnimator)
        {
            uiParentAnimator.SetTrigger("Close");
        }
        if(gameObject)
         Destroy(gameObject, 0.5f);
    }
}
