/*
 * Each frame after Update, copies the world position and/or rotation of point onto this transform,
 * and does nothing while point is unset.
 */
using UnityEngine;

public class Anim_constrain : MonoBehaviour
{
    public Transform point;
    public bool pos;
    public bool rot;

    private void LateUpdate()
    {
        if (point != null)
        {
            if (pos)
                transform.position = point.position;

            if (rot)
                transform.rotation = point.rotation;
        }
    }
}
