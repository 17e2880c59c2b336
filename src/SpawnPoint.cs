/*
 * Every random minDelay–maxDelay seconds, spawns an active copy of sourcePerfab shifted vertically
 * by up to ±randomYRage, unless two spawned copies are still alive.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpawnPoint : MonoBehaviour
{
    public float minDelay = 2;
    public float maxDelay = 4;
    public float randomYRage = 0;
    public GameObject sourcePerfab;

    void Start ()
    {
        Invoke("Process", Random.Range(minDelay, maxDelay));
    }

    /// <summary>
    /// Static and shared by all spawn points, so the limit of two live copies applies across them
    /// all.
    /// </summary>
    static List<GameObject> list = new List<GameObject>();
    void Process()
    {
        if (sourcePerfab)
        {
            list.RemoveAll(i => i == null);

            if (list.Count < 2)
            {
                // Reseeds Unity's global random state from a new object's hash code, which affects
                // every later Random call.
                Random.InitState(new System.Object().GetHashCode());
                var copy = Instantiate(sourcePerfab, transform.position + Vector3.up * Random.Range(-randomYRage, randomYRage), transform.rotation);
                copy.SetActive(true);
                list.Add(copy);
            }
        }

        // Rescheduled unconditionally, so the loop keeps running even without a prefab or when the
        // cap is reached.
        Invoke("Process", Random.Range(minDelay, maxDelay));
    }
}
