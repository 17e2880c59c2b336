/*
 * Screen fade controller reached through the static p set in Awake. FadeIn and FadeOut store one
 * callback, replacing any earlier one, and do nothing while p is unset.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FadeScreenManager : MonoBehaviour
{
    public static FadeScreenManager p;
    public GameObject loadText;
    Animator animator;
    Action onComplete;
    bool end = false;
    private void Awake()
    {
        animator = GetComponent<Animator>();
        p = this;
    }

    public static void FadeIn(Action OnComplete=null,float stayInBlack=0, float speed = 1,bool loadingText=true)
    {
        if (p != null)
        {
            p.loadText.SetActive(loadingText);
            p.onComplete = OnComplete;
            // If the animator is already in the FadeIn state, the callback runs at once instead of
            // setting the trigger again.
            if (p.animator.GetCurrentAnimatorStateInfo(0).IsName("FadeIn"))
            {
                p.OnEnd();
            }
            else
            {
                p.animator.SetTrigger("FadeIn");
             }
        }
    }
    public static void FadeOut(Action onComplete = null, float speed = 1)
    {
        if (p != null)
        {
            p.onComplete = onComplete;
            if (p.animator.GetCurrentAnimatorStateInfo(0).IsName("FadeOut"))
            {
                p.OnEnd();
            }
            else
            {
                p.animator.SetTrigger("FadeOut");
            }
        }
    }

    /// <summary>
    /// Runs the stored callback without clearing it, so each call runs it again.
    /// </summary>
    public void OnEnd()
    {
        if (onComplete != null)
        {
            onComplete();
        }
    }
}
