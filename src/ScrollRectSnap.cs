/*
 * Snaps a ScrollRect's content to one of several evenly spaced normalized positions, one for each
 * active child. It can also scale, fade, offset and tint each child by its distance to a focus
 * point. Start wraps each active child in a ContetnItem, builds the points array and subscribes
 * OnMove to the scroll's value changes, so Focus runs whenever the content moves. DragEnd and the
 * navigation methods choose targetH and targetV, and Update eases the scroll toward them while
 * LerpH or LerpV is set. The navigation methods store a mirrored index in currentIndex, which
 * GetCurrentContetn and GetFocusedItem reverse.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ScrollRectSnap : MonoBehaviour
{
    /// <summary>
    /// Simple keeps the ScrollRect's inertia on, Snap and SnapAndFocus turn it off in Start, and
    /// only SnapAndFocus rescales the focus radius by screen width.
    /// </summary>
    public  enum SnapMode
    {
        Simple,
        Snap,
        SnapAndFocus
    }
    public SnapMode mode = SnapMode.SnapAndFocus;
    public bool goToCurrentIndexAtStart = true;
    public enum State
    {
        Stop,
        InMove
    }
    public State moveState;
    /// <summary>
    /// Normalized scroll positions, one per item, spread evenly from 0 to 1. Start rebuilds them
    /// from the item count and keeps the inspector array only when there are no items.
    /// </summary>
    public float[] points;
    public int currentIndex;
    /// <summary>
    /// The index chosen by the previous DragEnd, which the next DragEnd compares against to tell
    /// whether a short drag left the nearest point unchanged.
    /// </summary>
    [HideInInspector]
    public int lastIndex;

    /// <summary>
    /// The gap between neighbouring points is 1/(count-1), so 5 items give 0.25.
    /// </summary>
    private float stepSize;
    //Our scroll rect;
    private ScrollRect scroll;
    /// <summary>
    /// Set when a snap target is chosen and cleared by Update once moveLerp reaches 1.
    /// </summary>
    private bool LerpH = false, LerpV = false;
    private float targetH, targetV;
    /// <summary>
    /// Sets how fast moveLerp climbs to 1 in Update: at 10 it gains 2 per second, so a snap takes
    /// half a second.
    /// </summary>
    [TooltipAttribute("how many GetContetnCount() or pages are there within the content (steps)")]
    public float snapSpeed = 10;
    [TooltipAttribute("Snap vertically")]
    public bool snapInV = true;  
    [TooltipAttribute("Snap horizontally")]
    public bool snapInH = true;

    /// <summary>
    /// Rebuilt in Start in sibling order, so indices count only the children that were active at
    /// that moment.
    /// </summary>
    public List<ContetnItem> contetnItems;
    /// <summary>
    /// When set, an unfocused item's own Button is disabled, and a click on its overlay button
    /// scrolls that item into focus instead.
    /// </summary>
    public bool onlyFocusItemWork;
    public Transform focusPoint;


   
    [System.Serializable]
    public class ContetnItem
    {
        public RectTransform rect;
        public Image image;
        public Button button;
        public Button focuseButton;
        public CanvasGroup canvasGroup;
        public bool focus;
        /// <summary>
        /// The last weight Focus computed for this item, from 0 to 1.
        /// </summary>
        public float focusW;
        private Vector2 mainAnchoredPosition;
        public ContetnItem(RectTransform rect)
        {
            this.rect = rect;
            button = rect.GetComponent<Button>();
            image = rect.GetComponent<Image>();
            canvasGroup = rect.gameObject.AddComponent<CanvasGroup>();
            mainAnchoredPosition = this.rect.anchoredPosition;
        }
        public float alpha
        {
            get { return GetCanvasGroup().alpha; }
            set { GetCanvasGroup().alpha = value; }
        }

        /// <summary>
        /// The first call creates a child with an Image and a Button stretched over the item
        /// (anchors 0 to 1, zero size delta), tinted almost fully transparent so it covers the item
        /// as a click target. Later calls return that same button.
        /// </summary>
        public Button GetFocuseButton()
        {
            if (focuseButton == null)
            {
                focuseButton = new GameObject("focuseButton", new System.Type[] { typeof(RectTransform), typeof(Image) }).AddComponent<Button>();
                focuseButton.transform.SetParent(GetRect());
                focuseButton.targetGraphic.color = new Color(0, 0, 0, 0.01f);
                var t = focuseButton.GetComponent<RectTransform>();
                t.anchorMin = Vector2.zero;
                t.anchorMax = Vector2.one;
                t.sizeDelta = Vector2.zero;
                t.anchoredPosition = Vector2.zero;
                t.localScale = Vector3.one;
            }
            return focuseButton;
        }
        public bool HasButton()
        {
            return button != null;
        }
        public bool HasImage()
        {
            return image != null;
        }
        /// <summary>
        /// Queries the component on each call, unlike the button field, which is cached in the
        /// constructor.
        /// </summary>
        public Button GetButton()
        {
            return rect.GetComponent<Button>();
        }
        public RectTransform GetRect()
        {
            return rect;
        }
        public CanvasGroup GetCanvasGroup()
        {
            return canvasGroup;
        }
        /// <summary>
        /// The offset is added to the position saved at construction, so each call replaces the
        /// previous offset instead of stacking on it.
        /// </summary>
        public void SetOffset(Vector2 offset)
        {
            GetRect().anchoredPosition = mainAnchoredPosition + offset;
        }
        public void ChangeColor(Color color)
        {
            if (HasImage())
                image.color = color;
        }
        /// <summary>
        /// Shows the overlay button (creating it if needed) and sets the item's own Button enabled
        /// to active; Focus passes !onlyFocusItemWork. OnDeFocus is then sent to the item and to
        /// every ancestor with a handler.
        /// </summary>
        public void OnDeFocus(bool active)
        {
            if (GetFocuseButton())
                GetFocuseButton().gameObject.SetActive(true);
            if (GetButton())
                GetButton().enabled = active;
            GetRect().SendMessageUpwards("OnDeFocus", SendMessageOptions.DontRequireReceiver);
        }
        /// <summary>
        /// Hides the overlay so that clicks reach the item again.
        /// </summary>
        public void OnFocus()
        {
            if (GetFocuseButton())
                GetFocuseButton().gameObject.SetActive(false);
            if (GetButton())
                GetButton().enabled = true;
            GetRect().SendMessageUpwards("OnFocus", SendMessageOptions.DontRequireReceiver);
        }
    }

    private void Awake()
    {
        scroll = gameObject.GetComponent<ScrollRect>();

    }
    private void Start()
    {
        // With inertia off the content stops when released, so Update's lerp is the only motion
        // after a drag.
        if (mode != SnapMode.Simple)
        {
            scroll.inertia = false;
        }

        contetnItems = new List<ContetnItem>();
        layoutGroup = scroll.content.GetComponent<LayoutGroup>();
        for (int i = 0, childCount = scroll.content.childCount; i < childCount; i++)
        {
            var child = scroll.content.GetChild(i).GetComponent<RectTransform>();

            if (child != null)
            {

                if (child.gameObject.activeInHierarchy)
                {
                    var item = new ContetnItem(child);
                    // child is declared inside the loop, so each listener captures its own item's
                    // RectTransform.
                    if (onlyFocusItemWork)
                    {
                        item.GetFocuseButton().onClick.AddListener(() =>
                        {
                            GoToContetn(child);
                        });
                    }
                    contetnItems.Add(item);
                }
            }

        }

        // For example, 3 items give points 0, 0.5 and 1, and a single item gives one point, 0,
        // with stepSize 0.
        if (GetContetnCount() > 0)
        {
            points = new float[GetContetnCount()];
            stepSize = GetContetnCount() > 1 ? 1f / (GetContetnCount() - 1) : 0f;
            for (int i = 0; i < GetContetnCount(); i++)
            {
                points[i] = i * stepSize;
            }
        }
        else if (points.Length > 0)
        {
            // With no items the inspector array is kept, and only its first entry is set to 0.
            points[0] = 0;
        }

        // GoToPoint ignores a currentIndex at or beyond the item count, so no scroll happens in
        // that case.
        if (goToCurrentIndexAtStart)
        {
            GoToPoint(currentIndex);
        }
        if (mode == SnapMode.SnapAndFocus)
        {
            // Scales the radius by screen width against a 1280 pixel reference: focusRadios 50 on
            // a 640 wide screen gives 25.
            radios = focusRadios / (1280f / Screen.width);

        }
        // Subscribed last, after points exist, so every later value change runs Focus.
        scroll.onValueChanged.AddListener(OnMove);
    }

    [Range(0, 1)]
    public float focuseAlpha = 1;
    [Range(0, 1)]
    public float defocuseAlpha = 1;
    public Color defocuse_color = Color.white;
    public Color focuse_color = Color.white;
    public Vector2 focuse_offset = Vector2.zero;
    public Vector2 defocuse_offset = Vector2.zero;
    public float focusRadios = 50;
    /// <summary>
    /// The distance from the focus point at which an item's weight falls to 0; it stays 50 unless
    /// Start is in SnapAndFocus mode.
    /// </summary>
    private float radios = 50;


    private void Update()
    {
        // Runs only while a target is pending; the else branch resets moveLerp so the next snap
        // starts from 0.
        if (LerpH || LerpV)
        {
            // Example: snapSpeed 10 at 50 frames per second adds 0.04 a frame and reaches 1 after
            // 25 frames. Because each frame lerps from the current position, the position lands
            // exactly on the target when moveLerp is 1.
            moveLerp = Mathf.MoveTowards(moveLerp, 1, snapSpeed * Time.deltaTime * 0.2f);
            // Which axes move depends on snapInH and snapInV, not on which Lerp flag is set, so
            // any pending snap drives every enabled axis toward its stored target.
            if (snapInH)
            {
                scroll.horizontalNormalizedPosition = Mathf.Lerp(scroll.horizontalNormalizedPosition,
                 targetH,
                 moveLerp
                 );
            }
            if (snapInV)
            {
                scroll.verticalNormalizedPosition = Mathf.Lerp(scroll.verticalNormalizedPosition,
                 targetV,
                 moveLerp
                 );
            }

            // The exact comparison holds because MoveTowards returns exactly 1 once it is within
            // one step of it.
            if (moveLerp == 1)
            {
                LerpH = false;
                LerpV = false;
            }
        }
        else
        {
            moveLerp = 0;
        }
    }
    private float moveLerp = 0;
    /// <summary>
    /// The position argument is ignored; Focus reads the items' world positions instead.
    /// </summary>
    public void OnMove(Vector2 movePosition)
    {
        Focus();
    }
    /// <summary>
    /// Relies on DragBegin having recorded startDragPosition. If the nearest point is still
    /// lastIndex, the index steps one point in the direction of the drag, so a short flick still
    /// changes page. Example: with points 0, 0.25, 0.5 and lastIndex 1, a drag from 0.25 to 0.3
    /// finds index 1 with dragMove.x 0.05 and targets index 2, at 0.5.
    /// </summary>
    public void DragEnd()
    {
        moveState = State.Stop;
        var dragMove = new Vector2(scroll.horizontalNormalizedPosition - startDragPosition.x, scroll.verticalNormalizedPosition - startDragPosition.y);
        if (scroll.horizontal && snapInH)
        {
            currentIndex = FindNearest(scroll.horizontalNormalizedPosition, points);
            if (currentIndex == lastIndex)
            {
                if (dragMove.x > 0)
                {
                    if (currentIndex + 1 < points.Length)
                    {
                        currentIndex++;
                    }

                }
                else if (dragMove.x < 0)
                {
                    if (currentIndex > 0)
                    {
                        currentIndex--;

                    }
                }
            }
            targetH = points[currentIndex];
            LerpH = true;

        }
        // When both axes snap, this block overwrites the currentIndex chosen for the horizontal
        // axis.
        if (scroll.vertical && snapInV)
        {
            currentIndex = FindNearest(scroll.verticalNormalizedPosition, points);
            if (currentIndex == lastIndex)
            {
                if (dragMove.y > 0)
                {
                    if (currentIndex + 1 < points.Length)
                    {
                        currentIndex++;
                    }
                }
                else if (dragMove.y < 0)
                {
                    if (currentIndex > 0)
                    {
                        currentIndex--;

                    }
                }
            }
            targetV = points[currentIndex];
            LerpV = true;

        }
        lastIndex = currentIndex;
    }
    public void OnDrag()
    {
    }
    Vector2 startDragPosition = Vector2.zero;
    /// <summary>
    /// Cancels any running snap so the lerp does not pull against the drag, and records the start
    /// position that DragEnd measures from.
    /// </summary>
    public void DragBegin()
    {
        LerpH = false;
        LerpV = false;
        startDragPosition = new Vector2(scroll.horizontalNormalizedPosition, scroll.verticalNormalizedPosition);
        moveState = State.InMove;
    }


    public int focusSpeed = 10;
    /// <summary>
    /// Blends each visual property only when its focus and defocus values differ, so properties
    /// left equal are never written. Does nothing while focusPoint is unset.
    /// </summary>
    public void Focus()
    {

        if (focusPoint != null)
        {
            foreach (var item in contetnItems)
            {
                var weight = GetFocusWeight(item);
                if (defocusSize != focusSize)
                {
                    item.GetRect().localScale = Vector3.one * Mathf.Lerp(defocusSize,
                           focusSize,
                           weight
                          );
                }
                if (defocuseAlpha != focuseAlpha)
                {
                    item.alpha = Mathf.Lerp(defocuseAlpha,
                                       focuseAlpha,
                                       weight
                                       );
                }
                if (defocuse_offset != focuse_offset)
                {
                    item.SetOffset(Vector2.Lerp(defocuse_offset,
                                      focuse_offset,
                                      weight
                                       ));
                }
                if (focuse_color != defocuse_color)
                {
                    item.ChangeColor(Color.Lerp(defocuse_color,
                                     focuse_color,
                                     weight
                                       ));
                }
                // An item counts as focused when its weight is above 0.6. With radios 50 it must
                // be closer than 20 units; at exactly 20 the weight is 0.6 and the item stays
                // unfocused.
                bool focusstate = weight > 0.6f;
                item.focusW = weight;
                // Focus callbacks fire only when the state changes, not on every move.
                if (item.focus != focusstate)
                {
                    item.focus = focusstate;
                    if (focusstate)
                    {
                        item.OnFocus();

                    }
                    else
                    {
                        item.OnDeFocus(!onlyFocusItemWork);

                    }
                }
            }
        }
    }
    public float focusSize = 1;
    public float defocusSize = 1;
    /// <summary>
    /// A linear scan in which ties keep the earlier index; an empty array returns 0.
    /// </summary>
    private int FindNearest(float position, float[] array)
    {
        float distance = Mathf.Infinity;
        int nearestIndex = 0;
        for (int index = 0; index < array.Length; index++)
        {
            if (Mathf.Abs(array[index] - position) < distance)
            {
                distance = Mathf.Abs(array[index] - position);
                nearestIndex = index;
            }
        }
        return nearestIndex;
    }

    public LayoutGroup layoutGroup;
    /// <summary>
    /// Disabling and re-enabling the layout group marks it dirty, so its children are laid out
    /// again.
    /// </summary>
    public void RefreshOrder()
    {
        if (layoutGroup != null)
        {
            layoutGroup.enabled = false;
            layoutGroup.enabled = true;
        }
    }

    /// <summary>
    /// Undoes the mirroring: with 5 items, currentIndex 3 returns item 1.
    /// </summary>
    public RectTransform GetFocusedItem()
    {
        var index = GetContetnCount() - 1 - currentIndex;
        return GetContetnItem(index).GetRect();
    }
    /// <summary>
    /// The weight is 1 at the focus point, falls linearly with world distance, and is 0 at radios
    /// or beyond: with radios 50, a distance of 25 gives 0.5.
    /// </summary>
    public float GetFocusWeight(ContetnItem item)
    {
        var focusPosition = focusPoint.transform.position;

        float distance = Vector2.Distance(item.GetRect().transform.position, focusPosition);
        return Mathf.InverseLerp(radios, 0, distance);
    }
    /// <summary>
    /// Example with 5 items and index 1: targetH is 0.25, targetV uses the mirrored index 3 and so
    /// is 0.75, and currentIndex becomes 3.
    /// </summary>
    public void GoToPoint(int index)
    {
        if (index < GetContetnCount())
        {
            var mirroredIndex = Mathf.Abs(GetContetnCount() - 1 - index);
            targetV = points[mirroredIndex];// UnityEngine.UI is x=left-right y=bottom-top
            targetH = points[index];
            currentIndex = mirroredIndex;
            LerpV = true;
            LerpH = true;
            moveLerp = 0;
        }
    }
    public RectTransform GetCurrentContetn()
    {
        return GetContetnItem(GetContetnCount() - 1 - currentIndex).GetRect();
    }
    /// <summary>
    /// Sets the same targets as GoToPoint for the first matching item; a target that is not found
    /// changes nothing.
    /// </summary>
    public void GoToContetn(RectTransform target)
    {
        for (int i = 0; i < GetContetnCount(); i++)
        {
            var rect = GetContetnItem(i).GetRect();
            if (rect == target)
            {
                var index = Mathf.Abs(GetContetnCount() - 1 - i);
                targetV = points[index];
                targetH = points[i];
                moveLerp = 0;

                LerpV = true;
                LerpH = true;
                // currentIndex stores the mirrored index, as GoToPoint does.
                currentIndex = index;
                break;

            }
        }
    }
    /// <summary>
    /// Fetches the ScrollRect lazily, so callers that run before Awake still get it.
    /// </summary>
    public ScrollRect GetScrollRect()
    {
        if (scroll == null)
        {
            scroll = gameObject.GetComponent<ScrollRect>();

        }
        return scroll;
    }
    /// <summary>
    /// Returns null for an index at or beyond the count.
    /// </summary>
    public ContetnItem GetContetnItem(int index)
    {
        if (GetContetnCount() > index)
        {
            return contetnItems[index];
        }
        else
        {
            return null;
        }
    }
    public ContetnItem[] GetAllContetnItem()
    {
        return contetnItems.ToArray();
    }
    public RectTransform[] GetAllContetnRectTransform()
    {
        List<RectTransform> list = new List<RectTransform>();
        foreach (var item in contetnItems)
        {
            list.Add(item.GetRect());
        }
        return list.ToArray();
    }
    public int GetContetnCount()
    {
        return contetnItems.Count;

    }
    /// <summary>
    /// Draws the radius that Focus uses; before Start runs it shows the default value of 50.
    /// </summary>
    public void OnDrawGizmosSelected()
    {
        if (focusPoint == null)
        {
            return;
        }
        Gizmos.color = new Color(1, 0, 0, 0.5f);
        Gizmos.DrawWireSphere(focusPoint.transform.position, radios);
    }
}
