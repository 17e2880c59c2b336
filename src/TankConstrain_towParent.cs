/*
 * Each LateUpdate, places this object between two parents by interpolating position and rotation
 * with lerpValue, only when both parents are assigned.
 */
using UnityEngine;

public class TankConstrain_towParent : MonoBehaviour
{
    public Transform parent1;
    public Transform parent2;

    [Range(0,1)]
    public float lerpValue;
    void Start()
    {
    }

    void LateUpdate()
    {
        if(parent1 && parent2)
        {
            transform.position = Vector3.Lerp(parent1.position, parent2.position, lerpValue);
            transform.rotation = Quaternion.Lerp(parent1.rotation, parent2.rotation, lerpValue);
        }

    }
}
