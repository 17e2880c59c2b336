using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Takes a snapshot of the actors at Start.
/// </summary>
public class ActorsManager : MonoBehaviour
{
    public List<Actor> actors;
    // Use this for initialization
    void Start()
    {
        actors = Actor.GetActors();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
