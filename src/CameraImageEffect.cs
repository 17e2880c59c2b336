/*
 * Publishes the last awakened instance as static P so other code can reach mainEffect.
 */
using UnityEngine;

public class CameraImageEffect : MonoBehaviour {
	public static CameraImageEffect P = null;
	public Renderer mainEffect;
    void Awake() {
        P = this;
    }
	// Use this for initialization
	void Start () {
	
	}
}
