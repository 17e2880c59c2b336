/*
 * Passes a shake power on to the shared GameCamera instance.
 */
using UnityEngine;

public class AnimCameraShake : MonoBehaviour {

    public void Shake(float power) {
        GameCamera.P.Shake(power);
    }
}
