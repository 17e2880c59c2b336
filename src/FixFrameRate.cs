/*
 * On Awake, turns off vSync and caps the frame rate at 30.
 */
using UnityEngine;

public class FixFrameRate : MonoBehaviour {
	
	void Awake () 
	{
		QualitySettings.vSyncCount=0;
		Application.targetFrameRate=30;
		Debug.Log("Set FrameRate to 50!");
	}
}
