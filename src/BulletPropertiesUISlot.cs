/*
 * Displays one bullet stat as a row with a title and icon, showing the current value followed by a
 * green increase up to the next value. After an upgrade, PlayUpgradeEffect plays an animation and
 * switches the row to show only the new value.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class BulletPropertiesUISlot : MonoBehaviour
{
    public Image icon;

    public TextMeshProUGUI title;

    public TextMeshProUGUI valueLabel;

    public Image backGround;

    RectTransform rect;

    Animator animator;

    Ammo bullet;

    float beforeUpgradeValue;
    float afterUpgradeValue;

    void Start()
    {
        animator = GetComponent<Animator>();
    }

    public void SetInfo(string title, Sprite icon, float currentValue, float nextValue)
    {
        this.title.text = title;
        this.icon.sprite = icon;
        beforeUpgradeValue = currentValue;
        afterUpgradeValue = nextValue;

        Refresh();
    }

    public void Refresh()
    {
        // A value of -1 marks the post-upgrade state, so only the next value is shown, rounded to
        // two decimals.
        if (beforeUpgradeValue == -1)
        {
            valueLabel.text = $"{System.Math.Round(afterUpgradeValue, 2)}";
        }
        else
        {
            // For example, values of 1.5 and 1.75 render as "1.5 +0.25", with the increase tinted
            // green.
            valueLabel.text = $"{System.Math.Round(beforeUpgradeValue, 2)} <color={"green"}>+{System.Math.Round(afterUpgradeValue - beforeUpgradeValue, 2)}</color>";
        }
    }

    //업그레이드 직후에는 비교 수치를 숨김.
    public void ShowAfterUpgrade()
    {
        beforeUpgradeValue = -1;
        Refresh();
    }

    public RectTransform GetRectTransform()
    {
        // Caches the RectTransform on first request.
        if (rect == null)
        {
            rect = GetComponent<RectTransform>();
        }

        return rect;
    }

    public void PlayUpgradeEffect()
    {
        // Requires Start to have run, since animator is assigned there.
        animator.Play("UpgradeEffect");
        ShowAfterUpgrade();
    }
}
