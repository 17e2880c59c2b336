/*
 * Moves a shared effect root onto a given UI element's position and fires the animator's swipe
 * trigger there; Awake publishes the instance statically.
 */
using UnityEngine;

public class UIBulletEffects : MonoBehaviour {

    public static UIBulletEffects P;

    public RectTransform rootEffect;
    public Animator animator;

    void Awake () {
        P = this;
    }

    public void PlayEffect ( RectTransform rectTransform ) {
        rootEffect.position = rectTransform.position;
        animator.SetTrigger ( "SwipeEffect" );
    }

}
