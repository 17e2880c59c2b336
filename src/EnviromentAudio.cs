/*
 * Plays a random ambient clip at a volume scale of 0.95 to 1.05, driven by two independent timers.
 */
using UnityEngine;

public class EnviromentAudio : MonoBehaviour {
	
	public AudioSource envAudioSource;
	public AudioClip[] ambientFx;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
		// Each timer is rescheduled only when it is not already pending, so A fires every 5–10 s
		// and B every 2–20 s.
		if(!IsInvoking("A")) Invoke("A", Random.Range(5f,10f));
		if(!IsInvoking("B")) Invoke("B", Random.Range(2f,20f));
	}
	
	void A()
	{
		PlayRndAmbientFx();
	}
	
	void B()
	{
		PlayRndAmbientFx();
	}
	
	void PlayRndAmbientFx()
	{
		if(envAudioSource!=null)
		{
			envAudioSource.PlayOneShot (ambientFx[Random.Range (0,ambientFx.Length)], Random.Range (0.95f,1.05f));
		}
	}
}
