/*
 * Lazily created singleton listing registered Anim_SinRot components. The first read of instance
 * spawns a GameObject carrying the component. Update periodically prunes entries whose components
 * were destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class Anim_SinRotManager : MonoBehaviour
{
    static Anim_SinRotManager _instance;
    public static Anim_SinRotManager instance
    {
        get
        {
            if (_instance != null)
                return _instance;

            GameObject go = new GameObject("Anim_SinRotManager");
            go.AddComponent<Anim_SinRotManager>();
            _instance = go.GetComponent<Anim_SinRotManager>();
            return _instance;
        }
    }

    public List<Anim_SinRot> itmes = new List<Anim_SinRot>();

    void Start()
    {

    }

    public void Add(Anim_SinRot i)
    {
        itmes.Add(i);
    }

    public void Remove(Anim_SinRot i)
    {
        itmes.Remove(i);
    }

    int frameCounter;

    void Update()
    {
        frameCounter++;
        // Because the test is > 200, the purge happens on every 201st frame.
        if (frameCounter > 200)
        {
            frameCounter = 0;
            // Destroyed components compare equal to null through Unity's == overload, so they are
            // dropped here.
            itmes.RemoveAll(i => i == null);
        }
    }


}
