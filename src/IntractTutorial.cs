/*
 * Runs one interactive tutorial step at a time. SetInteractTutorial stores the part's target, view
 * and offset, then starts ShowTutorialProcess on the TutorialManager. That process blocks touch
 * for the part's delay, activates this object, then shows the actor, the hand and the description.
 * While a step is shown, LateUpdate moves the highlight area, the action button and the hand every
 * frame to follow the target. On pointer up, the press is classified as a tap or swipe, and a
 * gesture matching the part's interaction type calls Done, which hides everything and reports back
 * to the part.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class IntractTutorial : MonoBehaviour
{
    /// <summary>
    /// Singleton reference, assigned in Awake.
    /// </summary>
    public static IntractTutorial p;
    public RectTransform target;
    public RectTransform view;
    public RectTransform area;
    public Button actbtn;
    public TMPro.TextMeshProUGUI description_txt;

    private Animator hand_Animator;
    public RectTransform hand_Rect;
    Action doneAct;
    TutorialItem.TutorialPart currentTutorial;
    bool inShow;
    Action onTapOutOfArea;
    Coroutine showProcess;

    RectTransform viewParent;
    /// <summary>
    /// Hand anchoredPosition relative to its anchor point; copied from the part in
    /// SetInteractTutorial.
    /// </summary>
    Vector3 targetOffset = Vector2.zero;

    /// <summary>
    /// Screen position recorded on pointer down and compared against the release position in
    /// OnPointerUp.
    /// </summary>
    Vector2 firstTuchPosition = Vector2.zero;
    private void Awake()
    {
        p = this;
        // Hidden at startup; ShowTutorialProcess activates it only once the part's delay has
        // elapsed.
        gameObject.SetActive(false);
    }

    void Start()
    {

    }

    /// <summary>
    /// Runs after every Update, so target movement made earlier in the frame is already applied
    /// when the overlay follows it.
    /// </summary>
    void LateUpdate()
    {
        if (inShow)
        {
            UpdatePos();
        }
    }
    void UpdatePos()
    {
        if (target)
        {
            var scale = target.localScale;
            if (view != null)
            {
                // With a view, the highlight uses the view's scale multiplied by its direct
                // parent's scale (one level only), e.g. view 0.5 inside parent 2 gives 1, so a
                // 200-wide view yields a 200-wide area.
                scale = view.localScale;
                viewParent = view.parent.GetComponent<RectTransform>();
                if (viewParent != null)
                {
                    scale = new Vector3(viewParent.localScale.x * scale.x, viewParent.localScale.y * scale.y);
                }

                area.sizeDelta = new Vector2(view.rect.width * scale.x, view.rect.height * scale.y);
                area.position = view.position;
            }
            else
            {
                // Without a view, the target's own localScale from above is multiplied by its
                // parent's scale.
                viewParent = target.parent.GetComponent<RectTransform>();
                scale = new Vector3(viewParent.localScale.x * scale.x, viewParent.localScale.y * scale.y);
                area.sizeDelta = new Vector2(target.rect.width * scale.x, target.rect.height * scale.y);
                area.position = target.position;
            }

            var buttonRect = actbtn.GetComponent<RectTransform>();
            // The button takes the target's rect but the scale computed above, which in the view
            // branch comes from the view, not the target.
            buttonRect.sizeDelta = new Vector2(target.rect.width * scale.x, target.rect.height * scale.y);
            buttonRect.position = target.position;

            // InverseLerp maps the normalized offset range -1..1 to anchors 0..1, e.g. (-1, 0.5)
            // becomes (0, 0.75); equal min and max pin the hand to that point.
            hand_Rect.anchorMax = hand_Rect.anchorMin =
               new Vector2(Mathf.InverseLerp(-1, 1, currentTutorial.normalize_targetOffset.x), Mathf.InverseLerp(-1, 1, currentTutorial.normalize_targetOffset.y));
            hand_Rect.anchoredPosition = targetOffset;

            SetHandRotationAndScale();
        }
        else
        {
            area.sizeDelta = Vector3.zero;
            // No target: the area collapses to zero size and moves right of the screen, so nothing
            // is highlighted.
            area.position = new Vector3(Screen.width + 100, Screen.height);
        }
    }

    IEnumerator ShowTutorialProcess()
    {

        // Touch stays blocked through the delay and is released only once the overlay is active.
        TutorialManager.BlockScreenTouch();
        description_txt.gameObject.SetActive(false);
        description_txt.text = currentTutorial.description;
        yield return new WaitForSeconds(currentTutorial.delay);
        inShow = true;

        gameObject.SetActive(true);
        TutorialManager.UnBlockScreenTouch();
        if (currentTutorial.useActor)
        {
            ShowActor();
            // Gives the actor dialog 1.25 seconds before the hand appears.
            yield return new WaitForSeconds(1.25f);
        }
        ShowHand();
        if (target == null)
        {
            // With nothing to point at, any tap outside the area ends the step.
            onTapOutOfArea = Done;
        }
        description_txt.gameObject.SetActive(true);
    }

    void ShowHand()
    {
        SetHandAnimation();
        SetHandRotationAndScale();
        UpdatePos();


    }
    void ShowActor()
    {
        TutorialManager.ShowActor(currentTutorial.actorDialog, currentTutorial.actorPosition, currentTutorial.actor);
    }
    public void Done()
    {

        // The guard makes repeated calls harmless, e.g. a tap and a swipe from the same release
        // both reaching Done.
        if (inShow)
        {
            gameObject.SetActive(false);
            inShow = false;
            if (currentTutorial.useActor)
            {
                TutorialManager.HideActor();
            }
            // Cleared so later outside taps no longer finish anything.
            onTapOutOfArea = null;
            currentTutorial.Done();
        }


    }

    public void SetInteractTutorial(TutorialItem.TutorialPart tutorialPart)
    {
        currentTutorial = tutorialPart;
        target = tutorialPart.targetRect;
        targetOffset = tutorialPart.targetOffset;
        view = tutorialPart.viewRect;

        onTapOutOfArea = null;
        StopAllCoroutines();
        // Hosted on the manager because this object stays inactive until the delay ends, and an
        // inactive object cannot run a coroutine; so the previous part's one is stopped there.
        if (showProcess != null)
            TutorialManager.instance.StopCoroutine(showProcess);
        showProcess = TutorialManager.instance.StartCoroutine(ShowTutorialProcess());
    }

    public void SetHandRotationAndScale()
    {
        Vector3 handScale = hand_Rect.localScale;
        // Absolute values first, so the flip below never stacks across the per-frame calls.
        handScale = new Vector3(Mathf.Abs(handScale.x), Mathf.Abs(handScale.y), Mathf.Abs(handScale.z));
        // Hand x as a fraction of screen width; on a 1000-pixel screen, a hand at 950 gives 0.95
        // and is mirrored horizontally.
        float screenFraction = hand_Rect.position.x / Screen.width;
        if (screenFraction > 0.9f)
        {
            handScale.x = -handScale.x;
        }
        hand_Rect.localScale = handScale;
    }

    public void SetHandAnimation()
    {
        if (hand_Animator == null)
        {
            hand_Animator = hand_Rect.GetComponent<Animator>();
        }
        // The Animator state names must match these strings; an unlisted type falls back to Tap.
        switch (currentTutorial.intractType)
        {
            case TutorialItem.IntractType.None:
                hand_Animator.Play("None");
                break;
            case TutorialItem.IntractType.Tap:
                hand_Animator.Play("Tap");
                break;
            case TutorialItem.IntractType.SwipLeft:
                hand_Animator.Play("SwipeLeft");
                break;
            case TutorialItem.IntractType.SwipRight:
                hand_Animator.Play("SwipeRight");
                break;
            case TutorialItem.IntractType.SwipUp:
                hand_Animator.Play("SwipeUp");
                break;
            case TutorialItem.IntractType.SwipDown:
                hand_Animator.Play("SwipeDown");
                break;
            default:
                hand_Animator.Play("Tap");
                break;

        }

    }

    public void OnPointerDown()
    {
        firstTuchPosition = Input.mousePosition;
    }
    public void OnPointerUp()
    {
        // OnTap always fires first, then every axis moved beyond 10 pixels fires its swipe. For
        // example, a delta of (15, -3) calls OnTap and OnSwipeRight, and a diagonal can fire two
        // swipes; each handler acts only if it matches the part's type.
        var delta = new Vector2(Input.mousePosition.x, Input.mousePosition.y) - firstTuchPosition;
        OnTap();
        Debug.Log(delta);
        if (delta.x > 10)
        {
            OnSwipeRight();
        }
        if (delta.x < -10)
        {
            OnSwipLeft();
        }
        if (delta.y > 10)
        {
            OnSwipeUp();
        }
        if (delta.y < -10)
        {
            OnSwipeDown();
        }
    }

    public void OnSwipLeft()
    {

        Debug.Log("Swip Left");
        if (currentTutorial.intractType == TutorialItem.IntractType.SwipLeft)
        {
            Done();
        }
    }
    public void OnSwipeRight()
    {
        Debug.Log("Swip Right");
        if (currentTutorial.intractType == TutorialItem.IntractType.SwipRight)
        {
            Done();
        }
    }
    public void OnSwipeUp()
    {
        Debug.Log("Swip Up");
        if (currentTutorial.intractType == TutorialItem.IntractType.SwipUp)
        {
            Done();
        }
    }
    public void OnSwipeDown()
    {
        Debug.Log("Swip Down");
        if (currentTutorial.intractType == TutorialItem.IntractType.SwipDown)
        {
            Done();
        }
    }
    public void OnTap()
    {
        Debug.Log("Tap");
        if (currentTutorial.intractType == TutorialItem.IntractType.Tap)
        {

            Done();
        }
    }
    /// <summary>
    /// Acts only while onTapOutOfArea is set, which happens only for a part without a target.
    /// </summary>
    public void OnTouchoutOfArea()
    {
        if (onTapOutOfArea != null)
            onTapOutOfArea();
    }


}
