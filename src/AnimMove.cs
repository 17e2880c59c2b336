using UnityEngine;

public class AnimMove : MonoBehaviour {
	public Vector3 speed;
	public Space space;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Moves at a constant rate per second, either in local or world axes depending on space.
		transform.Translate(speed * Time.deltaTime , space);
	}
}
