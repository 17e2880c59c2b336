/*
 * Exposes an on-screen stick through static calls on the last-awakened instance: an animator bool
 * shows or hides it, and two setters move its base and its knob.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStickControl : MonoBehaviour
{
    private static UIStickControl p;

    public Animator rootAnimator;

    private RectTransform rect;
    public RectTransform stickRect;

    public CanvasScaler canvasScaler;

    void Awake()
    {
        p = this;
        rect = GetComponent<RectTransform>();
    }

    public static void Show()
    {
        p.rootAnimator.SetBool("show", true);
    }

    public static void Hide()
    {
        p.rootAnimator.SetBool("show", false);
    }

    public static void SetPosition(Vector3 pos)
    {
        p.rect.position = pos;
    }

    public static void SetStickPosition(Vector3 pos)
    {
        p.stickRect.position = pos;

        Vector2 offset = p.stickRect.anchoredPosition;
        // The knob's anchored offset is capped at 120 units, so an offset of (240, 0) becomes
        // (120, 0).
        if(offset.magnitude > 120f)
        {
            offset = offset.normalized * 120f;
        }

        p.stickRect.anchoredPosition = offset;

    }
}
