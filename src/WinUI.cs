using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine;

public class WinUI : MonoBehaviour
{
    public RawImage effectUI;
    // Use this for initialization
    void Awake()
    {
        // The effect texture is assigned once before the screen is first shown.
        effectUI.texture = EffectGenerator.WinSpinParticle1();
    }

    // Update is called once per frame
    void Update()
    {

    }
    public void StartParticle()
    {
        EffectGenerator.PlayWinParticleEffect();
    }
    public void PlaySoundFx(AudioClip clip)
    {
        AudioManager.PlayAudioFx(clip, 0.5f, 1f, true, 0f);
    }
}
