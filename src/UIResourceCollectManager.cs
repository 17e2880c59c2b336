/*
 * Plays a resource-collect effect. It spawns coin or gem icons at a source transform and sends
 * each one toward a target, one at a time with short random gaps, then runs an optional callback.
 * The static Make methods go through the instance set in Awake, so that object must have awoken
 * first. The requested amount is passed through a per-type curve to get the number of icons
 * spawned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIResourceCollectManager : MonoBehaviour
{
    public static UIResourceCollectManager instance { get; set; }
    void Awake()
    {
        instance = this;
    }

    public AnimationCurve curveX;
    public AnimationCurve curveY;
    public AnimationCurve trlorance;

    public AudioClip pickupCoin;
    public AudioClip hitCoin;
    public UIResourcePoint coinSample;
    public UIResourcePoint gemSample;

    public AnimationCurve coinCountCurve;
    public AnimationCurve gemCountCurve;

    public Transform coinTarget;
    public Transform gemTarget;

    public enum Type { Gem, Coin };
    /// <summary>
    /// The target is chosen by type: coinTarget for coins and gemTarget for gems.
    /// </summary>
    public static void Make(Transform source, int count, Type type, System.Action OnDone = null)
    {
        Transform target = null;
        switch (type)
        {
            case Type.Coin:
                target = instance.coinTarget;
                break;
            case Type.Gem:
                target = instance.gemTarget;
            		break;
        }
        instance.StartCoroutine(instance.IEMake(source, count, type, target, OnDone));
    }


    /// <summary>
    /// Takes an explicit target and accepts no completion callback.
    /// </summary>
    public static void Make(Transform source, int count, Type type, Transform target)
    {
        instance.StartCoroutine(instance.IEMake(source, count, type, target));
    }

    IEnumerator IEMake(Transform source, int count, Type type, Transform target, System.Action OnDone = null)
    {
        if(type == Type.Coin)
        {
            // The curve result is truncated, so a curve value of 4.8 spawns 4 icons. A value below
            // 1 spawns none, and OnDone still runs.
            count = (int)coinCountCurve.Evaluate(count);
        } else {
            count = (int)gemCountCurve.Evaluate(count);
        }

        UIResourcePoint sample = null;

        switch(type)
        {
            case Type.Coin:
                sample = coinSample;
                break;
            case Type.Gem:
                sample = gemSample;
                break;
        }

        for (int i = 0; i < count; i++)
        {
            AudioManager.PlayAudioFx(pickupCoin, 1, Random.Range(0.95f, 1.05f));
            // Each clone is parented to this object and moved to sibling index 0, so it draws
            // behind the existing UI siblings. Speed and pickup pitch are randomized per icon.
            UIResourcePoint point = Instantiate(sample, this.transform);
            point.gameObject.transform.position = source.position;
            point.gameObject.SetActive(true);
            point.target = target;
            point.transform.SetSiblingIndex(0);
            point.speed = Random.Range(0.9f, 1.3f);
            // The random 0.01 to 0.04 second gaps spread out the spawns. OnDone runs after the
            // last icon is spawned, not when the icons arrive.
            yield return new WaitForSeconds(Random.Range(0.01f, 0.04f));
        }

        if (OnDone != null)
            OnDone.Invoke();
    }



}
