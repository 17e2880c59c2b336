using UnityEngine;


public class MoveLeftUIBtn : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Moves left both when the pointer enters the collider and when it is pressed on it.
    /// </summary>
    private void OnMouseEnter()
    {
        MoveLocation.P.MoveLeft();
    }

    private void OnMouseDown()
    {
        MoveLocation.P.MoveLeft();
    }
}
