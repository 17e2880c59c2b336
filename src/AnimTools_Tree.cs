/*
 * Sways optional body and head transforms about their starting local rotations using products of
 * sines, and pulses the head's x scale slightly; the pose is recomputed only on every second
 * Update.
 */
using UnityEngine;

public class AnimTools_Tree : MonoBehaviour {
	public Transform body;
	public Transform head;
	public float power;
	public float speed;
	Vector3 firstBodyRot , firstHeadRot;
	Vector3 firstPos;
	int i = 0;
	void Start () {
		if(body != null) {
			firstBodyRot = body.localEulerAngles;
		}
		if(head != null) {
			firstHeadRot = head.localEulerAngles;
		}
		firstPos = transform.position;
	}
	
	void Update () {
		i++;
		// The counter goes 1, 2, then resets, so the sway is computed on alternate frames only.
		if(i >= 2) {
			if(body != null) {
				// firstPos.x shifts the phase, so trees at different x positions do not sway in step.
				body.transform.localEulerAngles =firstBodyRot + new Vector3(0f, 0f, Mathf.Sin(Time.time * speed + firstPos.x) * Mathf.Cos(Time.time * speed * 1.2324f) * power);
			}
			if(head != null) {
				head.localEulerAngles =  firstHeadRot + new Vector3(0f, 0f, Mathf.Sin(Time.time * speed + 0.3f + firstPos.x) * Mathf.Sin(Time.time * speed * 1.2324f) * power);
			}
			if(head != null) {
				// Scale x stays between 0.99 and 1.01.
				head.localScale = new Vector3(1f + Mathf.Sin(Time.time * speed * 6f) * 0.01f, 1f, 1f);
			}
			i = 0;
		}
	}
}
