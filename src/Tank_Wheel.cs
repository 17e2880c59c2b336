/*
 * Poses one wheel of a tank and its suspension links after movement. LateUpdate pulls a grounded
 * wheel toward the path point below, by at most suspension, and places spine and beltSpine. It
 * spins spine by the distance travelled plus tap spin, aims the mount arms at the wheel, and snaps
 * spine to the main arm's end point. FixedUpdate adds tap spin from the owning tank while that
 * tank stands still.
 */
using UnityEngine;


public class Tank_Wheel : MonoBehaviour
{
    public Tank tank;
    Transform _transform;

    public Transform spine;

    public Transform beltSpine;

    public bool rotate = true;

    public bool grounded = false;

    public float suspension = 0.6f;
    public float radius = 0;
    public float beltHeightOffset;
    public float yOffset = 0.0f;

    Vector3 lastPos;

    public Transform mountWheelMainSpin;
    public Transform mountWheelEndPoint;

    public Transform mountWheel2Spin;
    public Transform mountWheel2SpinTargetPoint;

    Transform myTransform;

    float tapSpin;

    bool hasTank;

    /// <summary>
    /// hasTank is cached so FixedUpdate avoids a Unity null check each step.
    /// </summary>
    void Start()
    {
        myTransform = GetComponent<Transform>();
        _transform = transform;
        hasTank = tank != null;
    }
    void LateUpdate()
    {
        Vector3 pos = myTransform.position;

        // Work only happens when the wheel moved more than 0.001 or a tap spins it, so a resting
        // wheel costs nothing.
        if (Vector3.Distance(pos, lastPos) > 0.001f || (hasTank && tank.GetVelocityP() != 0))
        {
            if (grounded)
            {
                Vector3 up = myTransform.up;
                Vector3 p = pos;
                Vector3 target = GameManager.P.mainWay.NearestXPoint3D(p.x);
                float d = Vector3.Distance(p, target);
                Vector3 forward = (target-p).normalized;
                // With the path 1.0 below and suspension 0.6, the wheel drops 0.6, so a deep dip
                // leaves it hanging at full travel.
                Vector3 wheelPos = p + forward * Mathf.Min(d,suspension) + (Vector3.up) * yOffset;

                if (spine != null)
                {
                    spine.position = wheelPos + up * (radius + beltHeightOffset);
                }
                if (beltSpine != null)
                {
                    beltSpine.position = wheelPos + up * beltHeightOffset;
                }
            }


            if (spine != null)
            {
                // With radius 0.5, one unit of x gives -180 degrees; a radius of 0 skips rotation
                // and avoids dividing by zero.
                if (radius != 0 && rotate)
                {
                    // Rotation follows distance travelled over the wheel's diameter; tapSpin adds spin
                    // from short taps that do not move the tank.
                    spine.rotation = Quaternion.Euler(0, 0, (-_transform.position.x - (tapSpin)) * Mathf.PI * Mathf.Rad2Deg / (radius * 2));
                }

                if (mountWheelMainSpin != null)
                {
                    Vector3 dir = (spine.position - mountWheelMainSpin.position).normalized;
                    mountWheelMainSpin.eulerAngles = new Vector3(0, 0, (Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg));

                    if (mountWheelEndPoint)
                    {

                        // After the arm is aimed, spine is moved to the arm's end point so the
                        // wheel rides on the arm.
                        spine.position = mountWheelEndPoint.position;
                    }
                }

                if (mountWheel2Spin != null)
                {
                    Vector3 dir = (mountWheel2SpinTargetPoint.position - mountWheel2Spin.position).normalized;
                    mountWheel2Spin.eulerAngles = new Vector3(0, 0, (Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg));
                }

            }
        }

        lastPos = pos;
    }
    void FixedUpdate()
    {
        // Tap spin only grows while the tank itself is still, adding ±0.1 per step for 0.1 seconds
        // after a tap.
        if (hasTank && !tank.IsMoveing())
        {
            tapSpin += tank.GetVelocityP();
        }
    }
    public void SetPostion(Vector3 pos)
    {
    }
    public void SetRot(float c)
    {
    }

    private void OnDrawGizmos()
    {
        if (spine != null)
        {
            if (mountWheelMainSpin != null)
            {
                Gizmos.DrawLine(spine.position, mountWheelMainSpin.position);
            }
            if (mountWheel2Spin != null)
            {
                Gizmos.DrawLine(mountWheel2SpinTargetPoint.position, mountWheel2Spin.position);
            }
        }
    }
}
