/*
 * Each late frame, places the object between two local positions, blended by a curve evaluated at
 * the screen's width-to-height ratio.
 */
using UnityEngine;

public class AcpectCameraFixer : MonoBehaviour {
	public Vector3 aspect_4X3_pos;
	public Vector3 aspect_16X9_pos;

	public AnimationCurve aspectCurve;

	void Start () {
	
	}
	
	void LateUpdate () {
		float aspect = (float)Screen.width / Screen.height;
		
		transform.localPosition = (Vector3.LerpUnclamped(aspect_4X3_pos, aspect_16X9_pos, aspectCurve.Evaluate(aspect)));
	}
}
