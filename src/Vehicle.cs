/*
 * Declares Vehicle, an Actor subclass that adds only a public mass value.
 */
using UnityEngine;


public class Vehicle : Actor {
    public float mass;

}
