using UnityEngine;


public class MoveRightUIBtn : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Moves right both when the pointer enters the collider and when it is pressed on it.
    /// </summary>
    private void OnMouseEnter()
    {
        MoveLocation.P.MoveRight();
    }

    private void OnMouseDown()
    {
        MoveLocation.P.MoveRight();
    }
}
