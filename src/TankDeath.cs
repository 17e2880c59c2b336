/*
 * Runs a tank's hit flash and death sequence through the Dark value of its TankColor. OnDeath
 * marks the tank dead, notifies the referee, then starts _Process. _Process plays a random
 * explosion clip, stops any running flash, spawns death particles, and ramps Dark up to 0.8 over
 * physics steps. Once dead, FlashEffect does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TankDeath : MonoBehaviour
{

    private TankColor tankColor;
    private bool isDeath;
    /// <summary>
    /// Handle of the running flash, kept so _Process can stop it from overwriting the darkening
    /// ramp.
    /// </summary>
    private Coroutine flashCoroutine;

    private void Awake()
    {
        tankColor = GetComponent<TankColor>();
    }

    void Update()
    {

    }

    void OnDeath()
    {
        isDeath = true;
        GameReferee.P.OnDestroyTank(GetComponent<Tank>());

        StartCoroutine(_Process());
    }

    public void FlashEffect()
    {
        if (!isDeath)
        {
            flashCoroutine = StartCoroutine(_FlashEffect());
        }
    }

    public AudioClip[] explositionAudioClips;

    /// <summary>
    /// Toggles Dark between 0.5 and 0 six times, about 0.06 s each. It then settles at 0, or at 0.8
    /// if the tank died meanwhile.
    /// </summary>
    IEnumerator _FlashEffect()
    {
        for (int i = 0; i < 6; i++)
        {
            if (i % 2 == 0)
            {
                tankColor.Dark = 0.5f;
            }
            else
            {

                tankColor.Dark = 0;
            }

            yield return Util.FIXED_WAIT(0.06f);
        }

        tankColor.Dark = 0;

        if (isDeath)
        {
            tankColor.Dark = 0.8f;
        }
    }

    IEnumerator _Process()
    {
        // Picks a random clip from the array; Random.Range with ints excludes the upper bound.
        AudioManager.PlayAudioFx(explositionAudioClips[Random.Range(0, explositionAudioClips.Length)], 0.3f, 1);
        if (flashCoroutine != null)
            StopCoroutine(flashCoroutine);

        if (ShareResource.instance.deathSmokeParticle != null)
            Instantiate(ShareResource.instance.deathSmokeParticle, this.transform.position, Quaternion.identity);

        if (ShareResource.instance.burstDestroyParticle1 != null)
            Instantiate(ShareResource.instance.burstDestroyParticle1, this.transform.position, Quaternion.identity);


        Instantiate(ShareResource.instance.GetDestroyDinamicParticle(), this.transform.position, Quaternion.identity);

        // Adds fixedDeltaTime each physics step, so Dark reaches about 0.8 in about 0.8 s, then is
        // pinned at 0.8.
        float t = 0;
        while (t < 0.8f)
        {
            t += Time.fixedDeltaTime * 1;
            tankColor.Dark = t;

            yield return new WaitForFixedUpdate();
        }

        tankColor.Dark = 0.8f;

        yield return new WaitForFixedUpdate();
    }
}
