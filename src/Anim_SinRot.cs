/*
 * Rocks a transform's local Euler angles around the rotation read in Start, using sine on x and z
 * and cosine on y. It offers the same seed, additive and unscaled-time options as the scale
 * animation. Awake registers the component with the rotation manager singleton.
 */
using UnityEngine;

public class Anim_SinRot : MonoBehaviour
{
    Vector3 firstRot;

    public Vector3 power = new Vector3(1, 2, 3);
    public Vector3 speed = new Vector3(2, 3, 4);

    public Vector3 seed = Vector3.zero;
    public bool seedByXPos = false;
    public bool additive = false;
    public bool unScaleTime = false;
    void Awake()
    {
        Anim_SinRotManager.instance.Add(this);
    }

    void Start()
    {
        firstRot = transform.localEulerAngles;

        if (seedByXPos)
        {
            // Replaces any inspector value of seed.z with the world x, so only the z phase depends
            // on position.
            seed.z = transform.position.x;
        }
    }

    void LateUpdate()
    {
        float t = 0;
        if (unScaleTime)
            t = Time.unscaledTime;
        else
            t = Time.time;

        if (additive)
        {
            // In additive mode the offset is added to the current angles every frame, so the
            // rotation accumulates instead of oscillating around firstRot.
            transform.localEulerAngles += new Vector3(Mathf.Sin(speed.x * 1 * t + seed.x) * power.x,
            Mathf.Cos(speed.y * 1.12345f * t + seed.y) * power.y, Mathf.Sin(speed.z * 1.13234f * t + seed.z) * power.z);
        }
        else
        {
            // Power is in degrees. For example, power.z = 3 swings z between firstRot.z - 3 and
            // firstRot.z + 3.
            transform.localEulerAngles = firstRot + new Vector3(Mathf.Sin(speed.x * 1 * t + seed.x) * power.x,
                 Mathf.Cos(speed.y * 1.12345f * t + seed.y) * power.y, Mathf.Sin(speed.z * 1.13234f * t + seed.z) * power.z);

        }
    }
}
