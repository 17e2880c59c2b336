/*
 * A pickup that registers itself with GameReferee on Awake and reads its SphereCollider radius
 * once, so later radius changes are not seen. Pickup marks the item taken and destroys it.
 */
using UnityEngine;

public class PickupItems : MonoBehaviour
{
    public PickupItemType type;
    public bool isPickup;
    SphereCollider sphereCollider;
    public int id;
    private float radius;


    // Start is called before the first frame update
    void Awake()
    {
        sphereCollider = GetComponent<SphereCollider>();
        radius = sphereCollider.radius;
        GameReferee.P.AddPickupItme(this);
    }

    public float GetRadius()
    {
        return radius;
    }

    public void Pickup(Tank fromTank)
    {
        isPickup = true;
        Destroy(gameObject);
    }
}
