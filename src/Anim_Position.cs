/*
 * Makes a transform wobble in local space, each axis driven by its own sine or cosine of game time
 * with its own speed, phase and amplitude. Awake registers the component with the position manager
 * singleton. Start then captures the resting position that the offsets are applied around.
 */
using UnityEngine;

public class Anim_Position : MonoBehaviour
{
    Vector3 firstPos;

    public Vector3 power = new Vector3(0.5f, 0.65f, 0.2f);
    public Vector3 speed = new Vector3(2, 3, 4);

    public Vector3 seed = Vector3.zero;
    public bool seedByXPos = false;
    public bool additive = false;

    /// <summary>
    /// Extra phase added to all three axes. It stays 0 unless seedByXPos is set, in which case it
    /// equals the starting local x, so objects at different x swing out of step.
    /// </summary>
    float xPosSeed;

	void Awake ()
    {
        Anim_PositionManager.instance.Add(this);
    }

    void Start ()
    {
        firstPos = transform.localPosition;

        if (seedByXPos)
        {
            xPosSeed = firstPos.x;
        }
	}

    public void LateUpdate ()
    {
        if (additive)
        {
            // In additive mode the offset is added to wherever the transform already is, so motion
            // builds up frame after frame instead of swinging around firstPos.
            transform.localPosition += new Vector3(Mathf.Sin(speed.x * 1 * Time.time + seed.x + xPosSeed) * power.x, Mathf.Cos(speed.y * 1.12345f * Time.time + seed.y + xPosSeed) * power.y, Mathf.Sin(speed.z * 1.13234f * Time.time + seed.z + xPosSeed) * power.z);
        }
        else
        {
            transform.localPosition = firstPos + new Vector3(Mathf.Sin(speed.x * 1 * Time.time + seed.x + xPosSeed) * power.x, Mathf.Cos(speed.y * 1.12345f * Time.time + seed.y + xPosSeed) * power.y, Mathf.Sin(speed.z * 1.13234f * Time.time + seed.z + xPosSeed) * power.z);
        }

    }

}
