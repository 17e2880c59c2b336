/*
 * Makes sure an AlphaRaycaster exists when enabled, in edit mode too: if none is in the scene, one
 * is added to the first Canvas found and set to selective mode, and with no Canvas nothing
 * happens.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("Event/Alpha Check")]
[ExecuteInEditMode]
public class AlphaCheck : MonoBehaviour
{
	[Tooltip("Include material tint color when checking alpha.")]
	public bool IncludeMaterialAlpha;

	[Range(0, 1)]
	[Tooltip("Below that value of alpha this component won't react to raycast.")]
	public float AlphaThreshold = 0.9f;

	void OnEnable()
	{
		if (!FindObjectOfType<AlphaRaycaster>())
		{
			var canvas = FindObjectOfType<Canvas>();
			if (!canvas)
			{
				return;
			}

			var graphicsRaycaster = canvas.gameObject.AddComponent<AlphaRaycaster>();
			graphicsRaycaster.SelectiveMode = true;
		}
	}
}
