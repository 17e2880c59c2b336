/*
 * Waits one frame, then advances the particle system by 100 seconds of simulation and plays it, so
 * the particles start as if already long running.
 */
using UnityEngine;
using System.Collections;

public class Snow : MonoBehaviour
{
    ParticleSystem _particleSystem;

    IEnumerator Start()
    {
        yield return true;
        _particleSystem = GetComponent<ParticleSystem>();
        // 画面外からスタートさせる
        _particleSystem.Simulate(100, true, false, true);
        _particleSystem.Play();
    }
}
