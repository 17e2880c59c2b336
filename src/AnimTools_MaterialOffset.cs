using UnityEngine;

public class AnimTools_MaterialOffset : MonoBehaviour {
	public Vector2 speed;
	Vector2 offset;

	Renderer _renderer;
	// Use this for initialization
	void Start () {
		_renderer = GetComponent<Renderer>();
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		// Accumulates in fixed steps, so scroll speed does not depend on frame rate.
		offset += speed * Time.fixedDeltaTime;
		// Wrapped into 0..1 so the offset never grows large enough to lose float precision on long
		// sessions.
		offset.x = Mathf.Repeat(offset.x , 1f);
		offset.y = Mathf.Repeat(offset.y , 1f);
		// Reading material makes a per-renderer copy of the material, so other objects sharing it
		// are not scrolled.
		_renderer.material.mainTextureOffset = offset;
	}
}
