using UnityEngine;
using UnityEngine.UI;

public class UICoinParticle : MonoBehaviour
{	// Use this for initialization
	void Start ()
	{
		var q = GetComponent<RawImage> ();
		if (q) {
			// Only applied when a RawImage is present.
			q.texture = EffectGenerator.GetCoinParticle ();
		}
	}
}
