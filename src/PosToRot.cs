/*
 * Tilts around z by intensity degrees per unit of local x.
 */
using UnityEngine;

public class PosToRot : MonoBehaviour {
	public float intensity;
	void Start () {
	
	}
	

	void LateUpdate () {
		transform.localEulerAngles = new Vector3(0f , 0f , intensity * transform.localPosition.x);
	}
}
