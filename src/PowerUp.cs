/*
 * Declares Powerup, an Ammo subclass that adds only an array of prefab objects.
 */
using UnityEngine;

public class Powerup : Ammo {

    public GameObject[] perfabsByLevels;

}
