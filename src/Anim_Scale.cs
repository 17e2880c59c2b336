/*
 * Pulses localScale around the scale read in Start, each axis following a sine of time with its
 * own speed, phase and amplitude. Time comes from either the scaled or the unscaled clock, so with
 * unScaleTime the pulse keeps running while Time.timeScale is 0.
 */
using UnityEngine;

public class Anim_Scale : MonoBehaviour
{

    public Vector3 power = new Vector3(0.1f, 0.2f, 0.15f);
    public Vector3 speed = new Vector3(2, 3, 4);
    public Vector3 seed = Vector3.zero;

    Vector3 firstSca;

    public bool seedByXPos = false;
    public bool rndSeed = false;
    public bool unScaleTime = false;
    float seedRnd;
	public bool additive;

    void Start ()
    {
        firstSca = transform.localScale;

        if (seedByXPos)
        {
            // Overwrites any inspector value of seed.z with the world x, which shifts the phase of
            // the z axis only.
            seed.z = transform.position.x;
        }

        if (rndSeed)
        {
            // One random phase between 0 and 100 is shared by all three axes. Without rndSeed,
            // seedRnd stays 0.
            seedRnd = Random.Range(0f, 100f);
        }
    }

    void LateUpdate ()
    {
        float t = 0;
        if (unScaleTime)
            t = Time.unscaledTime;
        else
            t = Time.time;

			if (additive) {
				transform.localScale += new Vector3 (Mathf.Sin (speed.x * 1 * t + seed.x + seedRnd) * power.x,
					Mathf.Sin (speed.y * t + seed.y + seedRnd) * power.y, Mathf.Sin (speed.z * t + seed.z + seedRnd) * power.z);

			} else {
				// Example: with firstSca.y = 1 and power.y = 0.2, the y scale moves between 0.8
				// and 1.2.
				transform.localScale = firstSca + new Vector3 (Mathf.Sin (speed.x * 1 * t + seed.x + seedRnd) * power.x,
					Mathf.Sin (speed.y * t + seed.y + seedRnd) * power.y, Mathf.Sin (speed.z * t + seed.z + seedRnd) * power.z);
			}
    }
}
