/*
 * Animates two parallel arrays of lights in lockstep, forever: it fills them one by one twice,
 * then blinks all of them on and off five times. Show(n) lights the first n entries of each array.
 * The coroutine is restarted from Update after Start and after each disable, because disabling the
 * object stops it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_SpinLightsSync : MonoBehaviour
{

	public GameObject[] lights1;
	public GameObject[] lights2;
	#region Variables
	#endregion

	#region Unity Hooks
	bool restartPending = false;
	// Use this for initialization
	void Start ()
	{
		restartPending = true;
	}

	void OnDisable ()
	{
		restartPending = true;
	}
	// Update is called once per frame
	void Update ()
	{
		if (restartPending) {
			restartPending = false;
			StartCoroutine (Process ());
		}
	}

	#endregion

	IEnumerator Process ()
	{
		while (true) {
			int c = 0;
			// c runs up to Length inclusive, so the final step lights every light before the
			// pause.
			for (c = 0; c <= lights1.Length; ++c) {
				Show (c);
				yield return new WaitForSeconds (0.1f);
			}
			yield return new WaitForSeconds (0.4f);
			for (c = 0; c <= lights1.Length; ++c) {
				Show (c);
				yield return new WaitForSeconds (0.1f);
			}
			yield return new WaitForSeconds (0.4f);

			for (c = 0; c < 5; ++c) {
				Show (0);
				yield return new WaitForSeconds (0.15f);
				Show (lights1.Length);
				yield return new WaitForSeconds (0.15f);
			}
		}
	}

	void Show (int litCount)
	{
		for (int i = 0; i < lights1.Length; ++i) {
			lights1 [i].SetActive (i < litCount);
			// lights2 is indexed over lights1's range, so it needs at least as many entries as
			// lights1.
			lights2 [i].SetActive (i < litCount);
		}
	}
}
