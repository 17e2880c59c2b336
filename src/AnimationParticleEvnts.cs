/*
 * Plays the assigned particle system when ParticleEvent is called with a string equal to
 * EventName.
 */
using UnityEngine;

public class AnimationParticleEvnts : MonoBehaviour {
	public ParticleSystem Particle;
	public string EventName = string.Empty;

	void Start () {
	
	}

	void Update () {
	
	}

	void ParticleEvent(string str) {
		if(EventName == str) {
			if(Particle != null) {
				Particle.Play();
			}
		}
	}
}
