using UnityEngine;

/// <summary>
/// Spawns a prefab at this transform in Awake and parents it here, so the copy follows the socket.
/// </summary>
public class SocketInstance : MonoBehaviour
{
    public GameObject perfab;
    GameObject go;

    void Awake ()
    {
        if (perfab)
        {
            go = Instantiate(perfab, transform.position, transform.rotation);
            go.name = perfab.name;
            go.transform.parent = transform;
        }
    }

    /// <summary>
    /// Searches this transform's whole hierarchy, including the spawned copy, and returns the
    /// default value when no child has that name.
    /// </summary>
    public T Find<T>(string childName)
    {
        var sub = Utility.FindDeepChilld(transform, childName);

        if (sub != null)
        {
            return sub.GetComponent<T>();
        }
        else
        {
            return default(T);
        }
    }

    public T GetInstanceComponent<T>()
    {
        if (go == null)
            return default(T);

        return go.GetComponent<T>();
    }

}
