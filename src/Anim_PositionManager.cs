/*
 * Lazily created singleton that keeps a list of registered Anim_Position components. The first
 * read of instance builds a new GameObject carrying the component. Update periodically drops
 * entries whose components have been destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class Anim_PositionManager : MonoBehaviour
{
    static Anim_PositionManager _instance;
    public static Anim_PositionManager instance
    {
        get
        {
            if (_instance != null)
                return _instance;

            GameObject go = new GameObject("Anim_PositionManager");
            go.AddComponent<Anim_PositionManager>();
            _instance = go.GetComponent<Anim_PositionManager>();
            return _instance;
        }
    }

    public List<Anim_Position> itmes = new List<Anim_Position>();

    void Start()
    {

    }

    public void Add(Anim_Position i)
    {
        itmes.Add(i);
    }

    public void Remove(Anim_Position i)
    {
        itmes.Remove(i);
    }

    int frameCounter;
    void Update()
    {
        frameCounter++;
        // The test is > 200, so the purge runs on the 201st frame and the counter then starts
        // again from 0.
        if (frameCounter > 200)
        {
            frameCounter = 0;
            // Unity's overloaded == makes destroyed components compare equal to null, so this
            // removes them as well.
            itmes.RemoveAll(i => i == null);
        }
    }


}
