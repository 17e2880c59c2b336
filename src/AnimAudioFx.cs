/*
 * Forwards a given audio clip to AudioManager.PlayAudioFx with fixed arguments.
 */
using UnityEngine;

public class AnimAudioFx : MonoBehaviour {
    public void CustomEffect(AudioClip clip) {
        AudioManager.PlayAudioFx(clip , 0.6f , 1f , true);
    }
}
