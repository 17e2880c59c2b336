/*
 * Spawns flying coin clones from a world point toward a left or right UI rect through a static
 * instance set in Awake. The CollectCoins overloads scale the number of coins shown to between 5
 * and 30, based on the amount compared with the league's coin value, and spawn them in bursts of
 * three. CollectCoinsRealCount spawns one coin per unit instead. Each coin is a copy of sample
 * passed to UICoinMovement.Init with a random factor between 0.9 and 1.1.
 */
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

	public static void CollectCoins (int count, Transform fromTransform, SessionPosition to)
	{
		// With a reversed camera the screen sides swap, so the target side is mirrored to still
		// reach the matching rect.
		if (GameManager.P.reverseCam) {
			if (to == SessionPosition.Left) {
				to = SessionPosition.Right;
			} else {
				to = SessionPosition.Left;
			}
		}
		if (count > 0) {
			// For example, a count of 50 with a league coin value of 100 gives rate 0.5; Lerp
			// gives 17.5, which is truncated to 17. Lerp clamps the rate, so amounts above the
			// league value still give 30.
			float rate = (float)count / Match.GetLeague ().GetCoin ();
			var total = (int)Mathf.Lerp (5, 30, rate);
			P.StartCoroutine (MakeInThrees (total, fromTransform, to));
		}
	}

	public static void CollectCoins (int count, Vector3 fromPoint, SessionPosition to)
	{
		if (GameManager.P.reverseCam) {
			if (to == SessionPosition.Left) {
				to = SessionPosition.Right;
			} else {
				to = SessionPosition.Left;
			}
		}

		if (count > 0) {
			float rate = (float)count / Match.GetLeague ().GetCoin ();
			var total = (int)Mathf.Lerp (5, 30, rate);
			P.StartCoroutine (MakeInThrees (total, fromPoint, to));
		}
	}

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
			// Each coin is spawned singly with a short random pause, so large counts take
			// proportionally longer.
			P.StartCoroutine (MakeReal (count, from, to));
		}
	}

	static IEnumerator MakeReal (int count, Vector3 from, SessionPosition to)
	{
		for (int i = 0; i < count; i++) {
			Make (from, to);
			yield return new WaitForSeconds (Random.Range (0.01f, 0.03f));
		}
	}

	static IEnumerator MakeInThrees (int count, Transform from, SessionPosition to)
	{      
		
		// count / 3 is integer division, so 17 coins spawn as 5 bursts of three (15 coins) and the
		// remainder is dropped.
		for (int i = 0; i < count / 3; i++) {
			// Reads from.position on every burst, so the coins follow the transform if it moves
			// while they are spawning.
			Make (from.position, to);
			Make (from.position, to);
			Make (from.position, to);
			yield return new WaitForSeconds (Random.Range (0.01f, 0.03f));
		}
	}

	static IEnumerator MakeInThrees (int count, Vector3 from, SessionPosition to)
	{
		for (int i = 0; i < count / 3; i++) {
			Make (from, to);
			Make (from, to);
			Make (from, to);
			yield return new WaitForSeconds (Random.Range (0.01f, 0.03f));
		}
	}

	static void Make (Vector3 worldPos, SessionPosition to)
	{
		GameObject coin = Instantiate (P.sample);
		coin.SetActive (true);
		UICoinMovement movement = coin.GetComponent<UICoinMovement> ();
		// Assigning parent keeps the coin's world transform while putting it under this manager.
		coin.transform.parent = P.transform;
		movement.Init (worldPos, to == SessionPosition.Left ? P.leftRect : P.rightRect, Random.Range (0.9f, 1.1f));
	}
}
