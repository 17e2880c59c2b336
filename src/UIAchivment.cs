/*
 * Decorates an achievement graphic with a generated particle texture and a light animation that
 * replays after random gaps of 4 to 10 seconds. LightEffect switches the particle, both light
 * images and the replay together. ShowOnRect places a clone of this object that stretches over
 * another rect.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class UIAchivment : MonoBehaviour
{

	#region Variables

	public Animator lightAnimation;
	public RawImage particle1;
	public Image light1;
	public Image light2;

	private bool lightEffect = true;

	#endregion

	#region Unity Hooks

	void Start ()
	{
		if (particle1) {
			particle1.texture = EffectGenerator.GetAchivmentParticle1 ();
			if (lightEffect) {
				particle1.enabled = true;
			} else {
				particle1.enabled = false;
			}
		}
	}

	void Update ()
	{
		// IsInvoking keeps a single pending call, and a new one is scheduled only after the
		// previous one has fired.
		if (!IsInvoking ("PlayLight")) {
			Invoke ("PlayLight", Random.Range (4f, 10f));
		}
	}

	#endregion

	void PlayLight ()
	{
		// The animation is skipped while effects are off or its object is inactive, but the timer
		// keeps rescheduling.
		if (lightEffect && lightAnimation != null && lightAnimation.gameObject.activeInHierarchy) {
			lightAnimation.Play ("Light");
		}
	}

	public void LightEffect (bool active)
	{
		lightEffect = active;
		if (particle1) {
			particle1.enabled = active;
		}
		if (light1) {
			light1.enabled = active;
		}
		if (light2) {
			light2.enabled = active;
		}
	}

	public void ShowOnRect (RectTransform rect)
	{		
		var copy = Instantiate (this);
		copy.transform.SetParent (rect.transform);

		var copyRect = copy.GetComponent<RectTransform> ();
		copyRect.anchorMin = Vector2.zero;
		copyRect.anchorMax = Vector2.one;
		// Anchors at the corners together with a zero sizeDelta make the copy fill the parent rect
		// exactly.
		copyRect.sizeDelta = Vector2.zero;
		copyRect.anchoredPosition = Vector2.zero;
		copyRect.localScale = Vector3.one;
	}
}
