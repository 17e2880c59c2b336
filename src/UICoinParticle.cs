/*
 * Gives the RawImage on this object, if it has one, the generated coin particle texture at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICoinParticle : MonoBehaviour
{	// Use this for initialization
	void Start ()
	{
		var rawImage = GetComponent<RawImage> ();
		if (rawImage) {
			rawImage.texture = EffectGenerator.GetCoinParticle ();
		}
	}
}
