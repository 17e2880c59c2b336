using System.Collections;
using UnityEngine;

public class WaterfallAnim : MonoBehaviour {
	
	void Start () 
	{
		StartCoroutine("Process");
	}
	
	void Update () 
	{
	}
	
	/// <summary>
	/// Steps _Cutoff every 0.2 s. 0.24 is replaced at once by 0.1 because no wait follows it.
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
		}
	}
}
