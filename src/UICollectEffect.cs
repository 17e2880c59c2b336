/*
 * Places a collect effect at a given UI element's position and triggers its animator; when a
 * particle image is assigned, it shows a generated particle texture before starting the shared
 * effect.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICollectEffect : MonoBehaviour {

    public static UICollectEffect P;

    public RectTransform rootEffect;
    public RawImage particle;
    public Animator collectGiftEffectAnimator;

    void Awake () {
        P = this;
    }

    public void PlayEffect ( RectTransform rectTransform ) {
        rootEffect.position = rectTransform.position;

        collectGiftEffectAnimator.SetTrigger("Effect");
        // The particle image is optional, but the shared effect starts whether or not one is
        // assigned.
        if ( particle ) {
            particle.texture = EffectGenerator.MissionAndGiftParticle();
            particle.enabled = true;
        }
        EffectGenerator.PlayMissionAndGiftEffect ();
    }
}
