/*
 * Treats the child objects of this transform as a row of lights and drives them with two coroutine
 * patterns. The idle pattern alternates chases and flashes. The spin pattern follows
 * UISpin.instnace's speed until the spin ends, then flashes and idles slowly. SetState stops every
 * running coroutine first, so only one pattern runs at a time. Idle is started from Update after
 * Start and after every disable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_SpinLights : MonoBehaviour
{

	private List<GameObject> lights; 
	#region Variables
	#endregion

	#region Unity Hooks
	bool restartIdle = false;
	int shiftIndex = 0;
	// Use this for initialization
	void Start ()
	{
		lights = new List<GameObject> ();
		foreach (Transform child in transform) {
			if (child != transform) {
				lights.Add (child.gameObject);
			}
		}
		restartIdle = true;
	}
	// Update is called once per frame
	void Update ()
	{
		if (restartIdle) {
			restartIdle = false;
			SetState ("Idle");
		}
	}

	void OnDisable ()
	{
		// Disabling the object stops its coroutines, so this flag restarts Idle on the next Update
		// after it is re-enabled.
		restartIdle = true;
	}

	#endregion

	public void SetState (string name)
	{
		StopAllCoroutines ();
		switch (name) {
		case "Idle":
			StartCoroutine ("_Idle");
			break;
		case "Spin":
			StartCoroutine ("_Spin");
			break;
		default:
			break;
		}
	}

	IEnumerator _Idle ()
	{
		int count = 0;
		var leftRight = true;
		while (true) {
			// Gives 2 to 4 chase blinks, because the integer Range excludes its maximum.
			count = UnityEngine.Random.Range (2, 5);
			while (count > 0) {
				// With step 2, an offset of ±1 lights the 2nd, 4th and later even lights, and
				// offset 0 lights the 1st, 3rd and later odd ones; switching between them makes
				// the lights appear to chase.
				Act_On (2, leftRight ? 1 : -1);
				yield return new WaitForSeconds (0.2f);
				Act_On (2, 0);
				yield return new WaitForSeconds (0.2f);
				--count;
			}
			count = 2;
			while (count > 0) {
				Act_Off ();
				yield return new WaitForSeconds (0.2f);
				Act_On (1);
				yield return new WaitForSeconds (0.2f);
				--count;
			}
			Act_Off ();
			yield return new WaitForSeconds (0.2f);
			leftRight = !leftRight;
		}
	}

	IEnumerator _Spin ()
	{
		Act_Off ();
		int count = 5;
		while (count > 0) {
			Act_On (1);
			yield return new WaitForSeconds (0.06f);
			Act_Off ();
			yield return new WaitForSeconds (0.06f);
			--count;
		}
		// Chases at a rate tied to the spin until UISpin reports that it has ended.
		while (!UISpin.instnace.IsEnded ()) {
			Act_On (2, 1);
			// The half period shrinks as speed grows: speed 0 gives 1 s, and speed 1 gives about
			// 0.09 s.
			yield return new WaitForSeconds (1 / (UISpin.instnace.GetSpeed () * 10 + 1));
			Act_On (2, 0);
			yield return new WaitForSeconds (1 / (UISpin.instnace.GetSpeed () * 10 + 1));
		}

		count = 15;
		while (count > 0) {
			Act_On (1);
			yield return new WaitForSeconds (0.09f);
			Act_Off ();
			yield return new WaitForSeconds (0.09f);
			--count;
		}
		// Loops slowly with no end until SetState or a disable stops the coroutine.
		while (true) {
			Act_On (2, -1);
			yield return new WaitForSeconds (0.5f);
			Act_On (2, 0);
			yield return new WaitForSeconds (0.5f);
		}
	}

	/// <summary>
	/// Lights a light when its position (counting from 2) plus offset divides by step; step 1 lights all.
	/// </summary>
	public void Act_On (int step = 1, int offset = 0)
	{
		int position = 1;
		foreach (var item in lights) {
			position++;
			// Example: step 3 with offset 0 lights list indexes 1, 4 and 7 (positions 3, 6 and 9).
			if ((position + offset) % step == 0) { 
				item.SetActive (true);
			} else {
				item.SetActive (false);
			}
		}
	}

	public void Act_Off ()
	{
		foreach (var item in lights) {
			item.SetActive (false);
		}
	}

	public bool Shift_On ()
	{
		// Lights one more light per call without turning any off; once all are lit it resets the
		// index and returns false, so a caller can stop.
		if (shiftIndex > lights.Count - 1) {
			shiftIndex = 0;
			return false;
		}

		lights [shiftIndex].SetActive (true); 
		shiftIndex++;
		return true;
	}

	public void Shift_Reset ()
	{
		shiftIndex = 0;
	}
}
