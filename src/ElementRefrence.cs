/*
 * Finds named GameObjects under this transform and caches them in refrenceObjects. Each lookup
 * scans the cache first and falls back to Utility.FindDeepChilld, adding any hit to the cache so
 * later calls for that name skip the deep search.
 */
using System.Collections.Generic;
using UnityEngine;

public class ElementRefrence : MonoBehaviour
{
    public List<GameObject> refrenceObjects;
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public GameObject GetElement(string name)
    {
        if(refrenceObjects == null)
        {
            refrenceObjects = new List<GameObject>();
        }
        // Null entries are skipped, so a cleared slot in the inspector list does not stop the
        // scan.
        foreach (var item in refrenceObjects)
        {
            if(item!= null)
            {
                if (item.name == name)
                {
                    return item;
                }
            }
        }
        GameObject element = Utility.FindDeepChilld(transform, name);
        if (element != null)
        {
            refrenceObjects.Add(element);
            return element;
        }
        else
        {
            return null;
        }
    }

    public T GetElement<T>(string name)
    {
        if (refrenceObjects == null)
        {
            refrenceObjects = new List<GameObject>();
        }
        foreach (var item in refrenceObjects)
        {
            // An entry that throws when read, such as a null one, logs the requested name and the
            // scan moves on to the next entry.
            try
            {
                if (item.name == name)
                {
                    T component = item.GetComponent<T>();
                    // A cached object with the right name but without a T does not end the search,
                    // so a deeper object with the same name can still be found.
                    if (component != null)
                    {
                        return component;
                    }
                }
            }
            catch
            {
                Debug.LogError("Name : " + name);
            }
        }
        GameObject element = Utility.FindDeepChilld(transform, name);
        if (element != null)
        {
            refrenceObjects.Add(element);
            T component = element.GetComponent<T>();
            if (component != null)
            {
                return component;
            }
            else
            {
                return default(T);
            }
        }
        else
        {
            return default(T);
        }
    }
}
