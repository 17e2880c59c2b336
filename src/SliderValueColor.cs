using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// Runs in edit mode too, so the fill colour follows the gradient while the slider is adjusted in
/// the editor.
/// </summary>
[ExecuteInEditMode]
public class SliderValueColor : MonoBehaviour
{
	#region Variables

	public Gradient colorOverValue;

	private Slider slider;
	public Image fillRect;

	#endregion

	#region Unity Hooks

	void Awake ()
	{
		slider = GetComponent<Slider> ();

		if (fillRect == null) {
			// Grab the colored graphic we will be changing

			fillRect = slider.fillRect.GetComponent<Image> ();
		}

		
	}

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (fillRect != null) {
			fillRect.color = colorOverValue.Evaluate (GetProgress ());
		}
	}

	#endregion

	/// <summary>
	/// Returns value divided by maxValue, ignoring minValue; with max 0 the result is not a usable
	/// number.
	/// </summary>
	public float GetProgress () {
		// Progress of the slider value relative to its maximum

		return slider.value / slider.maxValue;
	}
}
