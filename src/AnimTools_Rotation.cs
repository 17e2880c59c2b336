/*
 * Spins the object at a constant Euler rate per second, in local or world space, with an optional
 * random starting angle.
 */
using UnityEngine;

public class AnimTools_Rotation : MonoBehaviour {
	public Vector3 speed;
    public bool local = false;
	public bool rndSeed = false;
	void Start () {
		// Adds between 0 and 100 seconds' worth of rotation, so instances do not start in step.
		if(rndSeed) {
            if(local) {
                transform.localEulerAngles += speed * Random.Range(0f , 100f);
            } else {
                transform.eulerAngles += speed * Random.Range(0f , 100f);
            }
		}
	}
	
	// Update is called once per frame
	void Update () {
        if(local) {
            transform.localEulerAngles += speed * Time.deltaTime;
        } else {
            transform.eulerAngles += speed * Time.deltaTime;
        }
	}
}
