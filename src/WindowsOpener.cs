/*
 * Opens and closes a window by setting its Animator's "Show" and "Hide" bools, tracking isOpen,
 * and sending OnWindowOpen or OnWindowClose to this object's components. The Animator is cached in
 * Awake so that OnEnable can open the window when openOnActive is set. Hide keeps the object
 * active, and DeActive turns it off.
 */
using UnityEngine;

public class WindowsOpener : MonoBehaviour
{
    Animator animator;
    public bool openOnActive;
    public bool isOpen;

    /// <summary>
    /// Applied only once in Start, so later changes do not alter the animation speed.
    /// </summary>
    public float effectSpeed=1;
    public bool canClose=true;
    void Awake()
    {
        animator = GetComponent<Animator>();
    }

    // Start is called before the first frame update
    void Start()
    {
        if (animator)
        {
            animator.speed = effectSpeed;
        }
    }

    private void OnEnable()
    {
        if (openOnActive)
        {
            Open();
        }
    }

    // Update is called once per frame
    void Update() { }

    public void Open()
    {
        gameObject.SetActive(true);

        if (animator != null)
        {
            animator.SetBool("Show", true);
            animator.SetBool("Hide", false);
        }

        isOpen = true;
        SendMessage("OnWindowOpen", SendMessageOptions.DontRequireReceiver);

    }

    public void Hide()
    {
        // When canClose is false, isOpen stays true and no close message is sent.
        if (!canClose)
        {
            return;
        }

        if (animator != null)
        {
            animator.SetBool("Show", false);
            animator.SetBool("Hide", true);
        }
 
        isOpen = false;

        SendMessage("OnWindowClose", SendMessageOptions.DontRequireReceiver);

    }

    /// <summary>
    /// Skips the hide animation and the OnWindowClose message.
    /// </summary>
    public void DeActive()
    {
        isOpen = false;
        gameObject.SetActive(false);
    }

    public Animator GetAnimator()
    {
        return animator;
    }

    public void SendMessageToParent(string method)
    {
        SendMessageUpwards(method, SendMessageOptions.DontRequireReceiver);
    }
}
