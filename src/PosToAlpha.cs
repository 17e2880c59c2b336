/*
 * Maps local y, clamped to the range areaX, onto sprite alpha running from outData.x to outData.y.
 */
using UnityEngine;

public class PosToAlpha : MonoBehaviour {
	public SpriteRenderer spriteRenderer;
	public Vector2 areaX;
	public Vector2 outData;

	void Start () {
	
	}
	
	void LateUpdate () {
		if(spriteRenderer != null) {
			Color c = spriteRenderer.color;
			c.a = Mathf.Lerp(outData.x , outData.y , Mathf.InverseLerp(areaX.x , areaX.y , transform.localPosition.y));
			spriteRenderer.color = c;
		}
	}
}
