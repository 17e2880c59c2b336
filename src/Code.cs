using UnityEngine;

public class Code : MonoBehaviour {

	public ParticleSystem ps;

	float t;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		t += Time.deltaTime;
		ParticleSystem.EmissionModule em = ps.emission;
		ParticleSystem.MainModule mm= ps.main;

		// At t = 1 the rate is 33, the size about 1.11 and the lifetime 0.25. The rate reaches its
		// floor of 30 after about 1.18 s, and the size reaches 0.2 at t = 11.25.
		em.rateOverTime = Mathf.Max(30, 50 - t * 17);
		mm.startSize = Mathf.Max(0.2f, 2 / (1 + t * 0.8f));
		mm.startLifetime = 0.4f / (1 + t * 0.6f);
		
	}
}
