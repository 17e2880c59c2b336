/*
 * Creates HUD locator items from a template under a static instance set in Awake and binds each
 * item to a target transform; a null target creates nothing and returns null.
 */
using UnityEngine;

public class UI_HUDLocatorManager : MonoBehaviour
{
	public GameObject perfabSample;

	static UI_HUDLocatorManager p;

	#region Variables

	private RectTransform _rectTransform { get; set; }
	#endregion

	#region Unity Hooks

	void Awake ()
	{
		p = this;
		_rectTransform = this.GetComponent<RectTransform> ();
	}

	void Start ()
	{
		
	}
	// Update is called once per frame
	void Update ()
	{
		
	}

	public static HUD_LocatorItem Make (Transform target)
	{
		if (target != null) {
			// Instantiate copies the template's active state, and this method does not change it.
			GameObject locateObj = Instantiate (p.perfabSample, p.transform);
			HUD_LocatorItem item = locateObj.GetComponent<HUD_LocatorItem> ();
			item.target = target;
			return item;
		}
		return null;
	}

	#endregion
}
