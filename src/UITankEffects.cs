/*
 * Upgrade fires the animator's Upgrade trigger, shows a generated spin particle texture when a
 * particle image is assigned, and starts the shared spin effect.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITankEffects : MonoBehaviour {
    public static UITankEffects P;

    public RectTransform rootEffect;
    public Animator animator;
    public RawImage particle;

    void Awake () {
        P = this;
    }

    public void Upgrade () {
        animator.SetTrigger ( "Upgrade" );

        if ( particle ) {
            particle.texture = EffectGenerator.GetSpinParticle1();
            particle.enabled = true;
        }
        EffectGenerator.PlaySpinParticleEffect ();
    }




}
