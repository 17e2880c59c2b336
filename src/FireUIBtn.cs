using UnityEngine;

/// <summary>
/// Has no behaviour yet; its mouse-up handler is empty.
/// </summary>
public class FireUIBtn : MonoBehaviour 
{

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnMouseUp()
	{
	}
}
