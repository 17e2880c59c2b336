/*
 * Sizes this RectTransform to a text's preferred width plus padding while keeping its height,
 * using the TextMeshProUGUI if one is set and the legacy Text otherwise. It resizes in Awake,
 * Start and OnEnable, on every physics step when justChekOnActive is false, and during gizmo
 * drawing when editMode is on.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SizeFiterWithText : MonoBehaviour
{
    public bool editMode;
    public Text refrenceText;
    public TextMeshProUGUI refreshTextMesh;
    RectTransform rectTransform;
    public Vector2 padding = new Vector2(100, 0);
    public Vector2 maxSize;
    public bool justChekOnActive = true;
    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        SetSize();
    }
    void Start()
    {
        SetSize();
    }
    private void OnEnable()
    {
        SetSize();
    }

    void SetSize()
    {
        if (refreshTextMesh != null)
        {
            // Padding is added to both axes: a preferred width of 200, height 50 and padding (100,
            // 0) give 300 by 50.
            rectTransform.sizeDelta = new Vector2(refreshTextMesh.preferredWidth, rectTransform.sizeDelta.y) + padding;
        }
        else
        {
            rectTransform.sizeDelta = new Vector2(refrenceText.preferredWidth, rectTransform.sizeDelta.y) + padding;
        }
        // A zero axis of maxSize means no limit on that axis; otherwise it is clamped, so preferred
        // width 500 with padding 100 and maxSize.x 400 gives 400.
        if (maxSize != Vector2.zero)
        {
            rectTransform.sizeDelta = Vector3.Min(rectTransform.sizeDelta, new Vector2(maxSize.x == 0 ? Mathf.Infinity : maxSize.x, maxSize.y == 0 ? Mathf.Infinity : maxSize.y));
        }
    }

    private void FixedUpdate()
    {
        if (!justChekOnActive)
        {
            SetSize();
        }
    }

    private void OnDrawGizmos()
    {
        if (!editMode)
        {
            return;
        }
        // Gizmos can be drawn before Awake in the editor, so the RectTransform is fetched here if
        // it is missing.
        if (rectTransform == null)
        {
            rectTransform = GetComponent<RectTransform>();
        }
        SetSize();
    }
}
