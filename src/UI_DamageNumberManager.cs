/*
 * Spawns floating damage numbers from a template through a static instance set in Awake. Each
 * clone is placed near the target's world position with a random offset, shows the number as text,
 * and is destroyed after 5 seconds.
 */
using System;
using UnityEngine;
using TMPro;

public class UI_DamageNumberManager : MonoBehaviour
{

	public  GameObject perfabSample;

	static UI_DamageNumberManager p;

	#region Variables
	#endregion

	#region Unity Hooks

	void Awake ()
	{
		p = this;
	}

	public static void Make (Transform target, float number)
	{
		
		GameObject numberObject = Instantiate (p.perfabSample, p.transform);
		RectTransform rect = numberObject.GetComponent<RectTransform> ();
		numberObject.transform.parent = rect.parent;
		rect.localScale = Vector3.one;
		numberObject.SetActive (true);

		// Offsets x by -2 to 2 and y by 0 to 2 world units so that numbers from repeated hits
		// spread out instead of stacking.
		Utility.SetWorldPosition (rect, target.position + new Vector3 (UnityEngine.Random.Range (-2f, 2f), UnityEngine.Random.Range (0f, 2f), 0));
		Utility.FindDeepChilld (rect, "Text").GetComponent<TextMeshProUGUI> ().text = number.ToString ();

		Destroy (numberObject, 5);	
	}

	#endregion
}
