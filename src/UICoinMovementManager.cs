using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class UICoinMovementManager : MonoBehaviour
{
	public static UICoinMovementManager P;

	#region Variables

	public RectTransform leftRect;
	public RectTransform rightRect;

	public GameObject sample;
	#endregion

	#region Unity Hooks

	void Awake ()
	{
		P = this;
	}
	// Update is called once per frame
	void Update ()
	{
		
	}

	#endregion

	/// <summary>
	/// Coin count only sets how many icons fly, from 5 up to 30 as count nears the league coin
	/// value.
	/// </summary>
	public static void CollectCoins (int count, Transform fromTransform, SessionPosition to)
	{
		if (GameManager.P.reverseCam) {
			if (to == SessionPosition.Left) {
				to = SessionPosition.Right;
			} else {
				to = SessionPosition.Left;
			}
		}
		if (count > 0) {
			// Lerp clamps the rate, e.g. 50 of 100 gives 17 icons, and any count at or above the
			// league value gives 30.
			float rate = (float)count / (float)Match.GetLeague ().GetCoin ();
			var total = (int)Mathf.Lerp (5, 30, rate);
			P.StartCoroutine (Make2 (total, fromTransform, to));
		}
	}

	public static void CollectCoins (int count, Vector3 fromPint, SessionPosition to)
	{
		if (GameManager.P.reverseCam) {
			if (to == SessionPosition.Left) {
				to = SessionPosition.Right;
			} else {
				to = SessionPosition.Left;
			}
		}

		if (count > 0) {
			float rate = (float)count / (float)Match.GetLeague ().GetCoin ();
			var total = (int)Mathf.Lerp (5, 30, rate);
			P.StartCoroutine (Make2 (total, fromPint, to));
		}
	}

	/// <summary>
	/// Flies exactly count icons, one per step.
	/// </summary>
	public static void CollectCoinsRealCount (int count, Vector3 from, SessionPosition to)
	{
		if (GameManager.P.reverseCam) {
			if (to == SessionPosition.Left) {
				to = SessionPosition.Right;
			} else {
				to = SessionPosition.Left;
			}
		}

		if (count > 0) {
			P.StartCoroutine (MakeReal (count, from, to));
		}
	}

	static IEnumerator MakeReal (int count, Vector3 t, SessionPosition to)
	{
		for (int i = 0; i < count; i++) {
			Make (t, to);
			yield return new WaitForSeconds (Random.Range (0.01f, 0.03f));
		}
	}

	static IEnumerator Make2 (int count, Transform t, SessionPosition to)
	{      
		
		// Icons go out in threes, so total / 3 rounds down: 17 gives 15 icons.
		for (int i = 0; i < count / 3; i++) {
			Make (t.position, to);
			Make (t.position, to);
			Make (t.position, to);
			yield return new WaitForSeconds (Random.Range (0.01f, 0.03f));
		}
	}

	static IEnumerator Make2 (int count, Vector3 t, SessionPosition to)
	{
		for (int i = 0; i < count / 3; i++) {
			Make (t, to);
			Make (t, to);
			Make (t, to);
			yield return new WaitForSeconds (Random.Range (0.01f, 0.03f));
		}
	}

	static void Make (Vector3 worldPos, SessionPosition to)
	{
		GameObject temp = Instantiate (P.sample);
		temp.SetActive (true);
		UICoinMovement m = temp.GetComponent<UICoinMovement> ();
		temp.transform.parent = P.transform;
		// Flies to the counter on the chosen side with a random scale from 0.9 to 1.1.
		m.Init (worldPos, to == SessionPosition.Left ? P.leftRect : P.rightRect, Random.Range (0.9f, 1.1f));
	}
}
