/*
 * Plays the listed particle systems one by one in a random order, through the static instance set
 * in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class GarageTankeUpgradeEffect : MonoBehaviour
{
    public List<ParticleSystem> particles;
    public static GarageTankeUpgradeEffect instance;
    private void Awake()
    {
        instance = this;
    }
    public static void Play()
    {
        instance.StartCoroutine(instance._Play());
    }
    IEnumerator _Play()
    {
        foreach (var particle in particles.OrderBy(i=>Random.Range(0f,1f)))
        {
            particle.Play();
            // With 10 particles, the last one starts 9 × 0.03 = 0.27 s after the first.
            yield return new WaitForSeconds(.03f);
        }
    }
}
