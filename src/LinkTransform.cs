/*
 * Each frame, copies the enabled parts of source's world position, world rotation and local scale
 * onto this object so it follows source; only position is enabled by default.
 */
using UnityEngine;

public class LinkTransform : MonoBehaviour {

    public GameObject source;
    public bool position = true;
    public bool rotation;
    public bool scale;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        if (position) {
            transform.position = source.transform.position;
        }
        if (rotation) {
            transform.rotation = source.transform.rotation;
        }
        if (scale) {
            transform.localScale = source.transform.localScale;
        }
	}
}
