/*
 * Pins world rotation to fixed Euler angles, from Start and every frame.
 */
using UnityEngine;

public class AnimTools_FixRot : MonoBehaviour {
	public Vector3 rot;

    void Start() {
        Update();
    }

	void Update () {
		transform.eulerAngles = rot;
	}
}
