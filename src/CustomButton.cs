using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Button with a label, an optional value label (a price) and an optional icon. The look it has
/// when first touched is kept, and Reset puts it back. Reset leaves the click actions alone; only
/// RemoveAllActions clears them.
/// </summary>
[RequireComponent(typeof(Button))]
public class CustomButton : MonoBehaviour
{
    public TextMeshProUGUI lable;
    public TextMeshProUGUI valueLable;
    public Image icon;

    Button button;
    bool keptDefaults;
    string defaultLable;
    Sprite defaultIcon;
    bool defaultIconActive;
    Color defaultColor;

    void Awake()
    {
        KeepDefaults();
    }

    /// <summary>
    /// The Button on this object, fetched lazily because dialogs call these methods while the
    /// button has not woken yet.
    /// </summary>
    public Button GetButton()
    {
        if (button == null)
        {
            button = GetComponent<Button>();
        }
        return button;
    }

    public void AddOnClickAction(Action action)
    {
        GetButton().onClick.AddListener(() => action());
    }

    public void RemoveAllActions()
    {
        GetButton().onClick.RemoveAllListeners();
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void ShowValue()
    {
        if (valueLable != null)
        {
            valueLable.gameObject.SetActive(true);
        }
    }

    public void HideValue()
    {
        if (valueLable != null)
        {
            valueLable.gameObject.SetActive(false);
        }
    }

    public void Setlable(string text)
    {
        KeepDefaults();
        if (lable != null)
        {
            lable.text = text;
        }
    }

    public void SetValueLable(string text)
    {
        if (valueLable != null)
        {
            valueLable.text = text;
        }
    }

    /// <summary>
    /// The icon comes from the sprite, else from the key through ShareResource. A colour left at
    /// default(Color) means none was given, so the button keeps its own.
    /// </summary>
    public void SetConfig(ButtonConfig config)
    {
        KeepDefaults();
        Setlable(config.GetLable());

        Sprite sprite = config.GetIcon();
        if (sprite == null && !string.IsNullOrEmpty(config.GetIconKey()))
        {
            sprite = ShareResource.GetSprite(config.GetIconKey());
        }
        if (sprite != null && icon != null)
        {
            icon.sprite = sprite;
            icon.gameObject.SetActive(true);
        }

        if (config.GetColor() != default(Color) && TargetGraphic() != null)
        {
            TargetGraphic().color = config.GetColor();
        }
    }

    /// <summary>
    /// Puts back the label, icon and colour the button had before the first change.
    /// </summary>
    public void Reset()
    {
        KeepDefaults();
        if (lable != null)
        {
            lable.text = defaultLable;
        }
        if (icon != null)
        {
            icon.sprite = defaultIcon;
            icon.gameObject.SetActive(defaultIconActive);
        }
        if (TargetGraphic() != null)
        {
            TargetGraphic().color = defaultColor;
        }
    }

    void KeepDefaults()
    {
        if (keptDefaults)
        {
            return;
        }
        keptDefaults = true;
        if (lable != null)
        {
            defaultLable = lable.text;
        }
        if (icon != null)
        {
            defaultIcon = icon.sprite;
            defaultIconActive = icon.gameObject.activeSelf;
        }
        if (TargetGraphic() != null)
        {
            defaultColor = TargetGraphic().color;
        }
    }

    Graphic TargetGraphic()
    {
        return GetButton().targetGraphic;
    }
}
