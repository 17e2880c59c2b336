/*
 * Each LateUpdate, turns this object about Z so its local X axis points at target, using atan2 of
 * the direction. Draws a line to the target as an editor gizmo.
 */
using UnityEngine;


public class Tank_LookAt : MonoBehaviour
{
    public Transform target;
    void Start()
    {

    }

    void LateUpdate()
    {
        if (target != null)
        {
            Vector3 dir = (target.position - transform.position).normalized;
            // A target straight above gives 90 degrees, and one to the left gives 180.
            transform.eulerAngles = new Vector3(0, 0, (Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg));
        }
    }

    private void OnDrawGizmos()
    {
        if (target != null)
        {
            Gizmos.DrawLine(transform.position, target.position);
        }
    }
}
