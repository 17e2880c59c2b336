using UnityEngine;
using UnityEngine.UI;

public class Tets : MonoBehaviour
{
	public Button selected;

	#region Variables
	#endregion

	#region Unity Hooks

	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Any left click anywhere invokes the selected button's click handlers.
		if (Input.GetMouseButtonDown (0)) {
			selected.onClick.Invoke ();
		}
	}

	#endregion
}
