/*
 * Each late frame, copies the world position and/or rotation of parentTransform when it is set.
 */
using UnityEngine;

public class Constrain : MonoBehaviour {
	public Transform parentTransform;
	public bool pos;
	public bool rot;

	void Start () {
	}

	void LateUpdate () {
		if(parentTransform != null) {
			if(pos) {
				transform.position = parentTransform.position;
			}
			if(rot) {
				transform.rotation = parentTransform.rotation;
			}
		}
	}
}
