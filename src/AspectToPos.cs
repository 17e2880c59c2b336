/*
 * Each late frame, shifts the object along x from its start position by the height-to-width ratio
 * times intensity, plus offset.
 */
using UnityEngine;

public class AspectToPos : MonoBehaviour {
	public float intensity;
    public float offset;
	Vector3 firstPos;
	void Start () {
		firstPos = transform.position;
	}

	void LateUpdate () {
		transform.position = firstPos + new Vector3(((float)Screen.height / Screen.width) * intensity + offset , 0f , 0f);
	}
}
