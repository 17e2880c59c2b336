/*
 * Drives one UI screen's appearance. Opening fades a CanvasGroup's alpha up and sets a slide
 * target; Update then eases the transform's x toward that target each frame until it is within one
 * unit, and then clears the target. Closing fades alpha down, deactivates the object when alpha
 * reaches zero, and slides it off to the right. Open also registers this menu as current on the
 * MainMenu reference taken in Start and broadcasts OnMenuOpen, and OnEnable pushes this menu's
 * state there. The ScrollRectSnap children collected in Start are switched off on close and back
 * on when opening.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI; 

public class Menu : MonoBehaviour {

    public string menuName;
    public bool returnedMenu;
    public Menu prevMenu;
    public MenuState state;
    private MainMenu mainMenu;


    private CanvasGroup canvasGroup;



    public SlideType slide;
    public ScrollRectSnap[] scrolls;

    public bool closeable = true;
    public float transitionSpeed = 10f;

    void Awake() {
    }

    void Start()
    {
        GameNetwork.SetModStatus("Menu");

        // Closeable menus start parked two screen widths to the right so they can slide in.
        // Non-closeable ones keep their scene position.
        if (closeable)
            transform.position = new Vector3(Screen.width * 2, transform.position.y, transform.position.z);

        mainMenu = MainMenu.p;
        // The first OnEnable runs before mainMenu is assigned, so calling it again here pushes the
        // state once the reference exists.
        OnEnable();

        scrolls = GetComponentsInChildren<ScrollRectSnap>();

    }

    float lastBadgeRefreshTime;

    void Update()
    {
        // Badge refreshes are throttled to at most one every 0.5 seconds of game time instead of
        // every frame.
        if (Time.time - lastBadgeRefreshTime > 0.5f)
        {
            UpPanel.P.RefreshSpinBadge();
            lastBadgeRefreshTime = Time.time;
        }




        // This runs every frame, but Slide returns at once when slide is None, so idle menus do no
        // work.
        Slide(slide);

    }

    void UpdateSpinAdsCount()
    {
    }

    void OnEnable()
    {
        if (mainMenu != null)
            mainMenu.currentState = state;
    }

    public void Back()
    {
        if (prevMenu != null)
        {
            // The previous menu opens before this one closes. Without a prevMenu, Back does
            // nothing.
            prevMenu.Open();
            Close();
        }
    }

    public void Open()
    {
        gameObject.SetActive(true);
        EnableChildProccess();
        // Stopping coroutines cancels a running fade-out, so it cannot deactivate the object after
        // the menu has been reopened.
        StopAllCoroutines();


        if (mainMenu != null)
        {
            mainMenu.currentMenu = this;
            mainMenu.OnChangeMenu();
        }
        gameObject.SendMessage("OnMenuOpen", SendMessageOptions.DontRequireReceiver);

        FadeIn();
    }

    public void Close()
    {
        // Non-closeable menus ignore Close: their scrolls stay enabled and they stay visible.
        if (closeable)
        {
            DisableChildProccess();
            FadeOut();
        }
    }


    public void FadeOut()
    {
        // At 5 alpha per second a fade-out from full alpha takes about 0.2 s. The fade-in at 3 per
        // second takes about 0.33 s.
        StartCoroutine(Fade(5f, FadeType.FadeOut));
        slide = SlideType.ToRight;
    }

    public void FadeIn()
    {
        gameObject.SetActive(true);
        StartCoroutine(Fade(3f, FadeType.FadeIn));
        slide = SlideType.ToCenter;
    }


    public IEnumerator Fade(float speed, FadeType type)
    {
        // A CanvasGroup is added on first use if the object has none, and it is cached for later
        // fades.
        if (canvasGroup == null)
        {
            if (GetComponent<CanvasGroup>() == null)
            {
                transform.gameObject.AddComponent<CanvasGroup>();
            }

            canvasGroup = GetComponent<CanvasGroup>();

        }
        if (type == FadeType.FadeOut)
        {
            while (canvasGroup.alpha > 0)
            {
                canvasGroup.alpha -= (speed * Time.deltaTime);
                yield return null;
            }
            // Deactivating the object also stops Update, so the slide to the right ends wherever
            // it has reached.
            DeActive();
        }
        {
            if (type == FadeType.FadeIn)
                while (canvasGroup.alpha < 1)
                {
                    canvasGroup.alpha += (speed * Time.deltaTime);
                    yield return null;
                }
        }


    }



    public void Slide(SlideType type)
    {
        if (type == SlideType.None)
            return;

        Vector3 pos = transform.position;

        if (type == SlideType.ToRight)
            pos.x = Screen.width * 2;


        if (type == SlideType.ToLeft)
            pos.x = -Screen.width * 2;

        if (type == SlideType.ToCenter)
        {

            // Half the screen width is the horizontal middle, with positions measured in screen
            // pixels.
            pos.x = Screen.width * 0.5f;
            // A large sibling index puts this menu last among its siblings, so it draws on top of
            // them.
            transform.SetSiblingIndex(100);
        }

        // Each frame covers deltaTime*transitionSpeed of the remaining gap, about 1/6 at 60 fps
        // with speed 10. Once the gap is 1 or less, the target is cleared without snapping the
        // position.
        if (Mathf.Abs(transform.position.x - pos.x) > 1)
            transform.position = Vector3.Lerp(transform.position, new Vector3(pos.x, transform.position.y, transform.position.z), Time.deltaTime * transitionSpeed);
        else
            slide = SlideType.None;

    }

    public void DisableChildProccess()
    {
        foreach (ScrollRectSnap scr in scrolls)
        {
            scr.enabled = false;
        }
    }

    public void EnableChildProccess()
    {
        foreach (ScrollRectSnap scr in scrolls)
        {
            scr.enabled = true;
        }
    }

    public void Active()
    {
        gameObject.SetActive(true);
    }

    public void DeActive()
    {
        gameObject.SetActive(false);
    }
}
