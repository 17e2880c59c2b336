/*
 * Serializable spin-wheel entry with display text, icons, a chance value, a minimum level and a
 * gift.
 */
using UnityEngine;

[System.Serializable]
public class SpinGiftClass
{
    public string comment;

    public string title_en;
    public float chance;
    public Sprite icon;
    public Sprite collectIcon;
    public Gift gift;

    public int minLevel = -1;

    /// <summary>
    /// Collects the gift if one is set; a null gift does nothing.
    /// </summary>
    public void Collect(AnalyticsManager.ItemIds analyticsItemId)
    {
        if (gift != null)
        {
            gift.Collect(analyticsItemId);
        }
    }
}
