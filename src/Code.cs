using UnityEngine;

public class Code : MonoBehaviour {

	public ParticleSystem ps;

	float elapsed;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		elapsed += Time.deltaTime;
		ParticleSystem.EmissionModule emission = ps.emission;
		ParticleSystem.MainModule main= ps.main;

		// At elapsed = 1 the rate is 33, the size about 1.11 and the lifetime 0.25. The rate reaches its
		// floor of 30 after about 1.18 s, and the size reaches 0.2 at elapsed = 11.25.
		emission.rateOverTime = Mathf.Max(30, 50 - elapsed * 17);
		main.startSize = Mathf.Max(0.2f, 2 / (1 + elapsed * 0.8f));
		main.startLifetime = 0.4f / (1 + elapsed * 0.6f);
		
	}
}
