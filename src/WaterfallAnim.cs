/*
 * Animates the alpha cutoff of this object's material, stepping through four values every 0.2 s,
 * for a full loop of 0.8 s, while the object runs coroutines.
 */
using System.Collections;
using UnityEngine;

public class WaterfallAnim : MonoBehaviour {
	
	void Start () 
	{
		// Started by name, which lets StopCoroutine with the same string stop it.
		StartCoroutine("Process");
	}
	
	void Update () 
	{
	}
	
	/// <summary>
	/// Steps _Cutoff every 0.2 s through four values.
	/// </summary>
	IEnumerator Process()
	{
		while(true)
		{
			GetComponent<Renderer>().material.SetFloat("_Cutoff", 0.1f);
			yield return new WaitForSeconds(0.2f);
			GetComponent<Renderer>().material.SetFloat("_Cutoff", 0.11f);
			yield return new WaitForSeconds(0.2f);
			GetComponent<Renderer>().material.SetFloat("_Cutoff", 0.21f);
			yield return new WaitForSeconds(0.2f);
			GetComponent<Renderer>().material.SetFloat("_Cutoff", 0.24f);
			yield return new WaitForSeconds(0.2f);
		}
	}
}
