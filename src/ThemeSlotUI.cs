/*
 * Shows one tank theme as a selectable slot, with its icon, an optional click callback and a lock
 * marker that appears when the given tank has not unlocked that theme.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ThemeSlotUI : MonoBehaviour
{
    public Image icon;
    public GameObject lockIcon;
    public Button button;
    private void Awake()
    {
         button = GetComponent<Button>();
    }
    public void SetInfo(TankProperties tank,TankTheme theme , Action OnClick = null)
    {
        icon.sprite = theme.icon;
        // Clearing old listeners first lets a pooled or reused slot be set up again without
        // stacking earlier callbacks.
        GetButton().onClick.RemoveAllListeners();
        if (OnClick != null)
        {
            GetButton().onClick.AddListener(() => OnClick());
        }
        if (tank.IsUnLockTheam(theme))
        {
            lockIcon.SetActive(false);
        }
        else
        {
            lockIcon.SetActive(true);
        }
    }
    /// <summary>
    /// Awake may not have run yet when SetInfo is first called, so the Button is fetched lazily
    /// here.
    /// </summary>
    public Button GetButton()
    {
        if (button == null)
        {
            button = GetComponent<Button>();
        }
        return button;
    }
}
