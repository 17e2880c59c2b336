/*
 * Runs one on-screen dialog and a stack of notification slots, both reached through the static p
 * set in Awake. Each Show variant first clears buttons, title and icon with ResetElements. It then
 * fills in text and button configs and stores the callbacks. It opens the dialog either with a
 * fade and slide, or at once through ForceOpen. Update moves the dialog toward slideTo every frame
 * and keeps the backdrop's visibility and alpha in step with it, while FixedUpdate watches the
 * notification container's child count to decide whether the notification backdrop shows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;
using System;

public class MessageBox : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so a later-awoken MessageBox replaces it. Close and Show_Notification do
    /// nothing when it is null, while Show_OkCancel and CloseAllNotifcation dereference it
    /// directly.
    /// </summary>
    public static MessageBox p;
    public GameObject UIParent;
    public GameObject loadingParent;
    public CanvasGroup backGround;
    public bool slideEffect = true;
    public float transitionSpeed = 10;
    public UnityEngine.UI.Text loadingTitle;
    public TextMeshProUGUI titleText;
    public TextMeshProUGUI lableText;
    public UnityEngine.UI.Image icon;
    public CustomButton okButton;
    public CustomButton cancelButton;
    /// <summary>
    /// Direction Update slides UIParent toward each frame; Slide sets it back to None once UIParent
    /// is within 1 unit of the target.
    /// </summary>
    private SlideType slideTo;
    /// <summary>
    /// CanvasGroup on UIParent, found or added in Start; Fade animates its alpha and the backdrop
    /// copies it.
    /// </summary>
    private CanvasGroup canvasGroup;
    /// <summary>
    /// Callbacks for the three buttons, set by the Show variants. ResetElements clears only
    /// OnSelectClose, so each variant assigns the ok and cancel actions it needs.
    /// </summary>
    Action OnSelectOk;
    Action OnSelectCancel;
    Action OnSelectClose;
    /// <summary>
    /// Alpha units per second when fading out; fading in uses 70% of it. With 5, a full fade out
    /// takes about 0.2 s and a fade in about 0.29 s.
    /// </summary>
    public float fadeSpeed = 5;
    private CanvasGroup backGroundCanvasGroup;
    public NotificationUISlot notificationSlot_Ref;
    public NotificationUISlot notificationSlotRef_Default;
    public NotificationUISlot notificationSlotRef_Theme1;
    public NotificationUISlot notificationSlotRef_Theme2;
    public GameObject notificationContent;
    public CanvasGroup notificationBackGround;
    public CanvasGroup notificationCanvasGroup;
    public List<NotificationUISlot> allNotificationSlots;
    /// <summary>
    /// Slot count at which Show_Notification removes one existing slot before adding the new one.
    /// </summary>
    public int notificationLimit = 2;
    public ShortMessageUISlot shortMessageUI_Ref;
    void Awake()
    {
        p = this;
        allNotificationSlots = new List<NotificationUISlot>();
    }
    void Start()
    {
        // Falls back to the first TextMeshProUGUI under this object when no label is assigned.
        if (lableText == null)
        {
            lableText = GetComponentInChildren<TextMeshProUGUI>();
        }
        // The dialog starts hidden, and Update then keeps the backdrop hidden too.
        UIParent.SetActive(false);
        if (canvasGroup == null)
        {
            // Adds a CanvasGroup when UIParent has none, because Fade, ForceOpen and Update all
            // read canvasGroup.
            if (UIParent.GetComponent<CanvasGroup>() == null)
            {
                UIParent.AddComponent<CanvasGroup>();
            }
            canvasGroup = UIParent.GetComponent<CanvasGroup>();
        }
    }
    public static void ShowShortMessage(string message,Vector3 position,float duration = 1.0f)
    {
        // Each call spawns a new slot under the MessageBox and keeps the prefab's world position;
        // the slot's Show gets the text, position and duration.
        ShortMessageUISlot messageSlot = Instantiate(MessageBox.p.shortMessageUI_Ref, MessageBox.p.transform, true);
        messageSlot.Show(message, position, duration);
    }
    /// <summary>
    /// A duration of 0 keeps the dialog open until OK is pressed. Any other value also schedules
    /// the close: FadeOut, as Invoke reaches only instance methods and Close is static.
    /// </summary>
    public void Show(string lable, float duration = 0)
    {
        // Drops a pending auto-close from an earlier call so it cannot fade this new dialog out
        // early.
        CancelInvoke("FadeOut");
        ResetElements();
        if (lable != null)
        {
            lableText.text = lable;
        }
        okButton.Show();
        // Ok already runs Close before invoking this, so pressing OK here only closes.
        OnSelectOk = Close;
        // Full alpha and centred at once, with no fade-in.
        ForceOpen();
        if (duration != 0)
        {
            Invoke("FadeOut", duration);
        }
    }
    /// <summary>
    /// Shows text with no buttons, since ResetElements hides both, and fades out after 2 seconds.
    /// Unlike Show, it does not cancel an earlier scheduled FadeOut, which still fires at its own
    /// time.
    /// </summary>
    public void Show_AutoHide(string lable)
    {
        ResetElements();
        if (lable != null)
        {
            lableText.text = lable;
        }
        Open();
        Invoke("FadeOut", 2);
    }
    public void Show_AutoHide(string lable, float duration)
    {
        ResetElements();
        if (lable != null)
        {
            lableText.text = lable;
        }
        Open();
        Invoke("FadeOut", duration);
    }
    /// <summary>
    /// force picks ForceOpen (instant and centred) over Open (fade and slide in).
    /// </summary>
    public void Show_AutoHide(string lable, float duration, bool force)
    {
        ResetElements();
        if (lable != null)
        {
            lableText.text = lable;
        }
        if (force)
        {
            ForceOpen();
        }
        else
        {
            Open();
        }
        Invoke("FadeOut", duration);
    }
    public static void Show_OkCancel(string lable, Action OnOk, Action onCancel)
    {
        p.Show_OkCancel(null, lable, OnOk, onCancel, null);
    }
    public static void Show_OkCancel(string title, string lable, Action OnOk, Action onCancel)
    {
        p.Show_OkCancel(title, lable, OnOk, onCancel, null);
    }
    /// <summary>
    /// Shows both buttons and resets the OK label to "OK", while the cancel button gets no new
    /// config. The title is written only when a title text exists.
    /// </summary>
    public void Show_OkCancel(string title, string lable, Action OnOk, Action onCancel, Action OnClose)
    {
        CancelInvoke("FadeOut");
        ResetElements();
        okButton.Show();
        if (titleText != null)
        {
            titleText.text = title;
        }
        if (lable != null)
        {
            lableText.text = lable;
        }
        cancelButton.Show();
        okButton.SetConfig(new ButtonConfig("OK"));
        OnSelectOk = OnOk;
        OnSelectCancel = onCancel;
        OnSelectClose = OnClose;
        Open();
    }
    /// <summary>
    /// Single-button dialog with a custom label; the cancel button stays hidden from ResetElements.
    /// </summary>
    public void Show_CustomButton(string lable, string buttonName, Action OnOk, Action onClose = null)
    {
        CancelInvoke("FadeOut");
        ResetElements();
        if (lable != null)
        {
            lableText.text = lable;
        }
        okButton.Show();
        okButton.SetConfig(new ButtonConfig(buttonName));
        OnSelectOk = OnOk;
        OnSelectClose = onClose;
        Open();
    }
    public void Show_CustomButton(string title, string lable, string buttonName, Action OnOk)
    {
        CancelInvoke("FadeOut");
        ResetElements();
        if (lable != null)
        {
            lableText.text = lable;
        }
        if (titleText != null)
        {
            titleText.text = title;
        }
        okButton.Show();
        OnSelectOk = OnOk;
        okButton.SetConfig(new ButtonConfig(buttonName));
        Open();
    }
    /// <summary>
    /// Two-button dialog with custom labels on both buttons, no title and no close callback.
    /// </summary>
    public void Show_CustomButton(string lable, string btn_one, string btn_tow, Action OnOk, Action onCancel)
    {
        ResetElements();
        if (lable != null)
        {
            lableText.text = lable;
        }
        OnSelectCancel = onCancel;
        OnSelectOk = OnOk;
        okButton.Show();
        okButton.SetConfig(new ButtonConfig(btn_one));
        cancelButton.Show();
        cancelButton.SetConfig(new ButtonConfig(btn_tow));
        Open();
        // Cancelling after Open still works, because a pending Invoke cannot fire during this
        // call.
        CancelInvoke("FadeOut");
    }
    public void Show_CustomButton(string title, string lable, string btn_one, string btn_tow, Action OnOk, Action onCancel, Action OnClose = null)
    {
        ResetElements();
        if (lable != null)
        {
            lableText.text = lable;
        }
        okButton.Show();
        okButton.SetConfig(new ButtonConfig(btn_one));

        // The cancel button appears only when it has a label, so a null or empty btn_tow leaves OK
        // alone.
        if (!string.IsNullOrEmpty(btn_tow))
        {
            cancelButton.Show();
            cancelButton.SetConfig(new ButtonConfig(btn_tow));
        }
        if (titleText != null)
        {
            titleText.text = title;
        }
        OnSelectCancel = onCancel;
        OnSelectOk = OnOk;
        OnSelectClose = OnClose;
        Open();
        CancelInvoke("FadeOut");
    }
    /// <summary>
    /// Takes prepared ButtonConfig objects and also shows an icon; a null btn_tow keeps the cancel
    /// button hidden.
    /// </summary>
    public void Show_CustomButton_Icon(Sprite iconSprite, string title, string lable, ButtonConfig btn_one, ButtonConfig btn_tow = null, Action OnOk = null, Action OnCancel = null)
    {
        ResetElements();
        if (lable != null)
        {
            lableText.text = lable;
        }
        okButton.Show();
        okButton.SetConfig(btn_one);

        if (btn_tow != null)
        {
            cancelButton.Show();
            cancelButton.SetConfig(btn_tow);
        }
        if (titleText != null)
        {
            titleText.text = title;
        }
        OnSelectCancel = OnCancel;
        OnSelectOk = OnOk;
        OnSelectClose = null;
        Open();
        CancelInvoke("FadeOut");

        // Must come after ResetElements, which hides the icon.
        ShowIcon(iconSprite);
    }
    public void Show_CustomButton_Icon(Sprite iconSprite, string title, string lable, string btn_one, string btn_tow, Action OnOk = null, Action OnCancel = null)
    {
        // An empty or null second label becomes a null config, so the other overload shows no
        // cancel button.
        ButtonConfig ok = new ButtonConfig(btn_one);
        ButtonConfig cancel = new ButtonConfig(btn_tow);
        if (string.IsNullOrEmpty(btn_tow))
            cancel = null;
        Show_CustomButton_Icon(iconSprite, title, lable, ok, cancel, OnOk, OnCancel);
    }
    /// <summary>
    /// Loading overlay, separate from the dialog's fade and slide. A positive duration schedules
    /// Close_Loading, and later calls do not cancel earlier schedules.
    /// </summary>
    public void Show_Loading(string title, float duration = 0)
    {
        loadingParent.SetActive(true);
        if (loadingTitle != null)
        {
            loadingTitle.text = title;
        }
        if (duration > 0)
        {
            Invoke("Close_Loading", duration);
        }
    }
    public void Close_Loading()
    {
        loadingParent.SetActive(false);
    }
    /// <summary>
    /// Puts the dialog back to a bare state before every Show: no icon, both buttons reset and
    /// hidden, empty title and no close callback.
    /// </summary>
    void ResetElements()
    {
        HideIcon();
        okButton.Reset();
        okButton.Hide();
        cancelButton.Reset();
        cancelButton.Hide();
        if (titleText != null)
            titleText.text = string.Empty;
        OnSelectClose = null;
    }
    void Update()
    {
        Slide(slideTo);

        // The backdrop mirrors the dialog, so it follows its alpha while fading and disappears
        // once the fade out deactivates UIParent.
        backGround.gameObject.SetActive(UIParent.gameObject.activeSelf);
        backGround.alpha = canvasGroup.alpha;
    }
    void ShowIcon(Sprite iconSprite)
    {
        icon.sprite = iconSprite;
        icon.gameObject.SetActive(true);
    }
    void HideIcon()
    {
        icon.gameObject.SetActive(false);
    }
    void Open()
    {
        UIParent.gameObject.SetActive(true);
        FadeIn();
    }
    void ForceOpen()
    {
        UIParent.gameObject.SetActive(true);
        // Stops any running fade, so a fade out in progress cannot hide the dialog right after it
        // is forced open.
        StopAllCoroutines();
        canvasGroup.alpha = 1;
        slideTo = SlideType.ToCenter;
        UnityEngine.Vector2 targetPos = new Vector2();
        // Screen centre in pixels, for example (960, 540) on 1920×1080. It is the same target
        // Slide uses for ToCenter, so Slide finishes on the next Update.
        targetPos.x = Screen.width * 0.5f;
        targetPos.y = Screen.height * 0.5f;
        UIParent.transform.position = targetPos;
    }
    public static void Close()
    {
        if (p != null)
        {
            p.FadeOut();
        }
    }
    /// <summary>
    /// Hides at once with no animation: alpha 0, moved to the ToUp position two screen heights up,
    /// then deactivated.
    /// </summary>
    public void Close_Force()
    {
        StopAllCoroutines();
        canvasGroup.alpha = 0;
        slideTo = SlideType.ToUp;
        Vector3 targetPos = UIParent.transform.position;
        targetPos.y = Screen.height * 2;
        UIParent.transform.position = targetPos;
        UIParent.gameObject.SetActive(false);
    }
    public void FadeOut()
    {
        // Stopping other coroutines first keeps a fade-in still in progress from raising alpha
        // against this fade out.
        StopAllCoroutines();
        StartCoroutine(Fade(fadeSpeed, FadeType.FadeOut));
        slideTo = SlideType.ToUp;

    }
    public void FadeIn()
    {
        StopAllCoroutines();
        UIParent.gameObject.SetActive(true);
        StartCoroutine(Fade(fadeSpeed * 0.7f, FadeType.FadeIn));
        slideTo = SlideType.ToCenter;

    }
    /// <summary>
    /// Steps canvasGroup.alpha by speed × frame time once per frame until it reaches the limit. A
    /// fade out then deactivates UIParent, and through Update this also hides the backdrop.
    /// </summary>
    public IEnumerator Fade(float speed, FadeType type)
    {
        if (type == FadeType.FadeOut)
        {
            while (canvasGroup.alpha > 0)
            {
                canvasGroup.alpha -= speed * Time.deltaTime;
                yield return null;
            }
            StopAllCoroutines();
            UIParent.gameObject.SetActive(false);
        }
        if (type == FadeType.FadeIn)
        {
            while (canvasGroup.alpha < 1)
            {
                canvasGroup.alpha += speed * Time.deltaTime;
                yield return null;
            }
        }
    }
    /// <summary>
    /// Moves UIParent part of the way to the target each frame using Lerp with t = deltaTime ×
    /// transitionSpeed. At 60 fps and a speed of 10, each step covers about 1/6 of the remaining
    /// gap. Lerp clamps t, so a frame long enough to make t reach 1 lands exactly on the target.
    /// </summary>
    public void Slide(SlideType type)
    {
        // With slideEffect off, nothing moves and slideTo is never cleared here.
        if (!slideEffect)
        {
            type = SlideType.None;
        }
        if (type == SlideType.None)
        {
            return;
        }
        Vector3 targetPos = UIParent.transform.position;
        if (type == SlideType.ToRight)
        {
            // Off-screen targets lie two screen widths or heights out; only the axis of the chosen
            // direction changes, and the other axis keeps its current value.
            targetPos.x = Screen.width * 2;
        }
        if (type == SlideType.ToLeft)
        {
            targetPos.x = -Screen.width * 2;
        }
        if (type == SlideType.ToUp)
        {
            targetPos.y = Screen.height * 2;
        }
        if (type == SlideType.ToCenter)
        {
            targetPos.x = Screen.width * 0.5f;
            targetPos.y = Screen.height * 0.5f;
        }


        // Within 1 unit the slide counts as done and stops without snapping the last fraction.
        if (Vector3.Distance(UIParent.transform.position, targetPos) > 1)
        {
            UIParent.transform.position = Vector3.Lerp(UIParent.transform.position, targetPos, Time.deltaTime * transitionSpeed);
        }
        else
        {
            slideTo = SlideType.None;
        }
    }
    public void Active()
    {
        UIParent.gameObject.SetActive(true);
    }
    public void DeActive()
    {
        UIParent.gameObject.SetActive(false);
    }
    /// <summary>
    /// Close runs before the callback, so a callback that opens another dialog cancels this fade
    /// out, since Open and ForceOpen both stop all coroutines.
    /// </summary>
    public void Ok()
    {
        Close();
        if (OnSelectOk != null)
        {
            OnSelectOk.Invoke();
        }
    }
    public void Cancel()
    {
        Close();
        if (OnSelectCancel != null)
        {
            OnSelectCancel.Invoke();
        }
    }
    /// <summary>
    /// Runs OnSelectClose, which is null unless the last Show variant supplied one.
    /// </summary>
    public void Closing()
    {
        Close();
        if (OnSelectClose != null)
        {
            OnSelectClose.Invoke();
        }
    }

    #region Notifications
    /// <summary>
    /// The two-argument form uses Theme_1 and passes no callbacks, so the slot hides both of its
    /// buttons.
    /// </summary>
    public static void Show_Notification(NotificationMessage message, float duration)
    {
        Show_Notification(message, duration, null, null, "OK", "Cancel", NotifioactionTheme.Theme_1);
    }
    public static void Show_Notification(NotificationMessage message, float duration = 0, Action OnOk = null, Action OnCancel = null)
    {
        Show_Notification(message, duration, OnOk, OnCancel, "OK", "Cancel");
    }
    public static void Show_Notification(NotificationMessage message, float duration = 0, Action OnOk = null, Action OnCancel = null, NotifioactionTheme theme = NotifioactionTheme.Default)
    {
        Show_Notification(message, duration, OnOk, OnCancel, "OK", "Cancel", theme);
    }
    /// <summary>
    /// Picks the prefab by theme, removes one slot when the container is full, then spawns the new
    /// slot as the last child.
    /// </summary>
    public static void Show_Notification(NotificationMessage message, float duration = 0, Action OnOk = null, Action OnCancel = null, string OkBtnLable = "OK",
     string CanceleBtnLable = "Cancel", NotifioactionTheme theme = NotifioactionTheme.Default)
    {
        if (p)
        {
            NotificationUISlot slotRef = p.notificationSlotRef_Default;

            if (theme == NotifioactionTheme.Theme_1)
            {
                slotRef = p.notificationSlotRef_Theme1;
            }
            else if (theme == NotifioactionTheme.Theme_2)
            {
                slotRef = p.notificationSlotRef_Theme2;
            }

            List<NotificationUISlot> currentSlots = new List<NotificationUISlot>();
            currentSlots.AddRange(p.notificationContent.GetComponentsInChildren<NotificationUISlot>());
            // Sorts by sibling index and removes the slot with the highest one, which is the
            // newest unless the order was changed. With a limit of 2 and two slots, the later one
            // goes. Only one slot is removed per call, and a slot already being removed still
            // counts until its delayed destroy.
            if (currentSlots.Count >= p.notificationLimit)
            {
                currentSlots.Sort(
                            delegate (NotificationUISlot x, NotificationUISlot y)
                            {
                                return x.transform.GetSiblingIndex().CompareTo(y.transform.GetSiblingIndex());
                            }
                         );

                currentSlots[currentSlots.Count - 1].Remove();
            }

            NotificationUISlot newSlot = Instantiate(slotRef, p.notificationContent.transform);
            // Scale is forced to one whatever the prefab's own scale was.
            newSlot.transform.localScale = Vector3.one;
            newSlot.SetInfo(message, duration, OkBtnLable, CanceleBtnLable, OnOk, OnCancel);
            newSlot.gameObject.SetActive(true);
            // Every spawned slot is kept here for CloseAllNotifcation, and entries are never taken
            // out, so the list can hold destroyed slots.
            p.allNotificationSlots.Add(newSlot);
        }
    }
    public static void CloseAllNotifcation()
    {
        p.allNotificationSlots.ForEach((x) =>
        {
            // Destroyed Unity objects test false, so this skips them.
            if (x)
            {
                x.Remove();
            }
        });
    }
    private int lastNotificationCount;
    /// <summary>
    /// Polls at the fixed-step rate; any change in child count, up or down, rechecks the backdrop.
    /// </summary>
    private void FixedUpdate()
    {
        if (notificationContent.transform.childCount != lastNotificationCount)
        {
            OnNotificationChange();
        }
        lastNotificationCount = notificationContent.transform.childCount;
    }
    /// <summary>
    /// The backdrop shows if at least one current slot has blockBackGround set, and stays hidden
    /// otherwise.
    /// </summary>
    public void OnNotificationChange()
    {
        notificationBackGround.gameObject.SetActive(false);
        NotificationUISlot[] slots = notificationContent.GetComponentsInChildren<NotificationUISlot>();
        foreach (var item in slots)
        {
            if (item.blockBackGround)
            {
                notificationBackGround.gameObject.SetActive(true);
                break;
            }
        }
    }
    #endregion
}
/// <summary>
/// Settings for one CustomButton: a label, an optional icon sprite or icon key, and a color.
/// Constructors without a color leave it at default(Color), with all components zero.
/// </summary>
public class ButtonConfig
{
    public Sprite icon;
    public Color color;
    public string lable;
    public string iconKey;
    public ButtonConfig(string lable, string iconKey, Color color)
    {
        this.iconKey = iconKey;
        this.lable = lable;
        this.color = color;
    }
    public ButtonConfig(string lable, Sprite icon, Color color)
    {
        this.icon = icon;
        this.lable = lable;
        this.color = color;
    }
    public ButtonConfig(string lable, string iconKey)
    {
        this.iconKey = iconKey;
        this.lable = lable;
    }
    public ButtonConfig(string lable, Sprite icon)
    {
        this.icon = icon;
        this.lable = lable;
    }
    public ButtonConfig(string lable)
    {
        this.lable = lable;
    }
    public ButtonConfig(string lable, Color color)
    {
        this.lable = lable;
        this.color = color;
    }
    public string GetLable()
    {
        return lable;
    }
    public Sprite GetIcon()
    {
        return icon;
    }
    public string GetIconKey()
    {
        return iconKey;
    }
    public Color GetColor()
    {
        return color;
    }
}
