/*
 * Scales the object in X and Y to normalSize times the screen width, every frame.
 */
using UnityEngine;

public class UIFixSize : MonoBehaviour {

    public float normalSize;

    void Start () {
           
    }

    void Update () {
        transform.localScale = new Vector3( normalSize * Screen.width, normalSize * Screen.width, 1);
    }
}
