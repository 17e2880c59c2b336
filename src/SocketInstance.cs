/*
 * In Awake, spawns one copy of a prefab at this transform, parented under it and named like the
 * prefab. It also offers typed lookups into this hierarchy or into the spawned copy.
 */
using UnityEngine;

public class SocketInstance : MonoBehaviour
{
    public GameObject perfab;
    GameObject spawned;

    void Awake ()
    {
        if (perfab)
        {
            spawned = Instantiate(perfab, transform.position, transform.rotation);
            spawned.name = perfab.name;
            spawned.transform.parent = transform;
        }
    }

    public T Find<T>(string childName)
    {
        var child = Utility.FindDeepChilld(transform, childName);

        if (child != null)
        {
            return child.GetComponent<T>();
        }
        else
        {
            // Returns default, which is null for reference types, when no descendant has that
            // name.
            return default(T);
        }
    }

    public T GetInstanceComponent<T>()
    {
        // Also returns default when no prefab was set, since then nothing was spawned.
        if (spawned == null)
            return default(T);

        return spawned.GetComponent<T>();
    }

}
