/*
 * Plays one-shot sound effects, cross-fades looped music tracks and drives AudioMixer parameters
 * from several volume factors. Each effect gets its own temporary AudioSource object, which is
 * destroyed after the clip ends. PlayMusic and StopMusic only choose currentMusic; Update then
 * fades that track toward its target and every other track down, stopping each at zero. Update
 * also multiplies user, in-game and walkie-talkie factors with the on/off volumes kept in
 * ShareResource and writes the results to "sfxVol" and "musicVol". Master volume is either set
 * directly or faded by a single coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// GetAudioFxClip searches this list with a substring match on name.
    /// </summary>
    public List<AudioFxClip> audioFxClips;


    public List<MusicClass> musics = new List<MusicClass>();
    public float sfxVolume = 1;
    public float musicVolume = 1;

    /// <summary>
    /// Update eases this toward sfxVolumeTargetInGame at one unit per real second, so a change from
    /// 1 to 0 takes about a second.
    /// </summary>
    float sfxInGameVolume = 1;
    float sfxVolumeTargetInGame = 1;

    private MusicClass currentMusic;

    /// <summary>
    /// Shared by all tracks: each PlayMusic or StopMusic call sets the fade rate, in volume units
    /// per second, for every music fade.
    /// </summary>
    static float _fadeSpeed;

    public static void InGameSfxVolume(float v)
    {
        instance.sfxVolumeTargetInGame = v;
    }

    public AudioMixerGroup audioFxEffect;

    public static void SetAudioFxEffect(AudioMixerGroup amG)
    {
    }
    public static void PlayAudioFx(AudioClip clip, float volume = 1.0f, float pitch = 1.0f, bool effect = true, float delay = 0.0f)
    {
        instance.StartCoroutine(instance.__PlayAudioFx(clip, volume, pitch, effect, delay));
    }

    private IEnumerator __PlayAudioFx(AudioClip clip, float volume, float pitch, bool effect, float delay)
    {
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }

        // Nothing plays for a null clip, or for a zero or negative pitch or volume, though the
        // delay has already passed.
        if (clip != null && pitch > 0 && volume > 0)
        {
            GameObject fxObject = new GameObject("fx", typeof(AudioSource));
            DontDestroyOnLoad(fxObject);
            fxObject.transform.parent = instance.transform;

            AudioSource audioSrc = fxObject.GetComponent<AudioSource>();
            audioSrc.pitch = pitch;
            audioSrc.priority = 2;
            audioSrc.outputAudioMixerGroup = audioFxEffect;

            audioSrc.volume = volume;
            audioSrc.clip = clip;
            audioSrc.Play();

            // The object lives for the clip length divided by pitch, plus one second of margin;
            // e.g. a 2 s clip at pitch 2 is removed after 2 s.
            Destroy(fxObject, clip.length / pitch + 1);
        }
    }

    public bool walkieTalkie;
    float walkieTalkieWeight;

    public AudioMixer mixer;

    public static void PlayMusic(string audioName, float volume, float fadeSpeed = 1.0f)
    {
        _fadeSpeed = fadeSpeed;

        instance.currentMusic = instance.musics.Find(i => i.name.Equals(audioName));
        if (instance.currentMusic != null)
        {
            // Starting from silence lets Update fade the track in and call Play once its volume
            // rises above zero. An unknown name leaves currentMusic null, which fades all music
            // out.
            instance.currentMusic.aduioSource.volume = 0;
            instance.currentMusic.volume = volume;
        }
    }

    public static void StopMusic(float fadeSpeed = 4.0f)
    {
        instance.currentMusic = null;
        _fadeSpeed = fadeSpeed;
    }

    public static void SetMusicVolume(string audioName, float volume, float fadeSpeed = 1.0f)
    {
        MusicClass music = instance.musics.Find(i => i.name.Equals(audioName));
        if (music != null)
        {
            music.volume = volume;
        }
    }

    public static void SetMasterVolume(float volume)
    {
        if (fadeMasterVolume_coroutine != null)
        {
            instance.StopCoroutine(fadeMasterVolume_coroutine);
        }

        // Cancelling a running fade first keeps it from overwriting this value on the next frame.
        AudioListener.volume = Mathf.Clamp01(volume);
    }

    public static float GetMasterVolume()
    {
        return AudioListener.volume;
    }

    static Coroutine fadeMasterVolume_coroutine;

    public static void FadeMasterVolume(float volume, float duration = 1.0f)
    {
        if (fadeMasterVolume_coroutine != null)
        {
            instance.StopCoroutine(fadeMasterVolume_coroutine);
        }

        // Only one fade runs at a time; a new fade replaces the old one, starting from the current
        // volume.
        fadeMasterVolume_coroutine = instance.StartCoroutine(instance.FadeMasterVolume_process(volume, duration));
    }

    IEnumerator FadeMasterVolume_process(float volume, float duration)
    {
        float currentVolume = GetMasterVolume();

        while (currentVolume != volume)
        {
            // A rate of 1/duration means a full swing from 0 to 1 takes duration seconds; e.g.
            // going from 1 to 0.5 with duration 2 takes 1 s.
            currentVolume = Mathf.MoveTowards(currentVolume, volume, (1.0f / duration) * Time.deltaTime);
            // Set directly: SetMasterVolume would stop this fade.
            AudioListener.volume = Mathf.Clamp01(currentVolume);
            yield return null;
        }

        SetMasterVolume(volume);
    }

    void Update()
    {
        // Walkie-talkie mode eases both mixer groups toward 40% weight.
        walkieTalkieWeight = Mathf.Lerp(walkieTalkieWeight, walkieTalkie ? 0.4f : 1.0f, Time.deltaTime * 4.0f);

        ShareResource.aduioFxVolume = Mathf.MoveTowards(ShareResource.aduioFxVolume, ShareResource.aduioFxActive ? 1 : 0, Time.deltaTime * 3f);
        // The on/off flags in ShareResource become volumes that ramp over about a third of a
        // second.
        ShareResource.musicVolume = Mathf.MoveTowards(ShareResource.musicVolume, ShareResource.musicActive ? 1 : 0, Time.deltaTime * 3f);

        // The product of the factors maps linearly onto -80..0 dB, e.g. 0.5 gives -40 dB; Lerp
        // clamps it to that range.
        mixer.SetFloat("sfxVol", Mathf.Lerp(-80, 0, sfxVolume * sfxInGameVolume * walkieTalkieWeight * ShareResource.aduioFxVolume));
        mixer.SetFloat("musicVol", Mathf.Lerp(-80, 0, musicVolume * walkieTalkieWeight * ShareResource.musicVolume));

        sfxInGameVolume = Mathf.MoveTowards(sfxInGameVolume, sfxVolumeTargetInGame, Time.unscaledDeltaTime);

        for (int i = 0, count = musics.Count; i < count; i++)
        {
            MusicClass music = musics[i];
            if (music != null)
            {
                if (music == currentMusic)
                {
                    // The current track fades toward its own target volume and is started once it
                    // becomes audible.
                    music.aduioSource.volume = Mathf.MoveTowards(music.aduioSource.volume, music.volume, Time.deltaTime * _fadeSpeed);
                    if (music.aduioSource.volume > 0 && music.aduioSource.isPlaying == false)
                    {
                        music.aduioSource.Play();
                    }
                }
                else
                {
                    music.aduioSource.volume = Mathf.MoveTowards(music.aduioSource.volume, 0, Time.deltaTime * _fadeSpeed);
                    // Other tracks stop only after fading fully to zero, so a switch between
                    // tracks cross-fades.
                    if (music.aduioSource.volume == 0)
                    {
                        if (music.aduioSource.isPlaying == true)
                        {
                            music.aduioSource.Stop();
                        }
                    }
                }
            }
        }
    }

    private void Start()
    {
        // Missing keys default to 1, so sound is on for a first run; volumes start at their final
        // level instead of ramping.
        ShareResource.aduioFxActive = PlayerPrefs.GetInt("aduioFxActive", 1) == 1 ? true : false;
        ShareResource.aduioFxVolume = ShareResource.aduioFxActive ? 1 : 0;

        // Music state is read from the "musicActive" key that SetMusicState saves.
        ShareResource.musicActive = PlayerPrefs.GetInt("musicActive", 1) == 1 ? true : false;
        ShareResource.musicVolume = ShareResource.musicActive ? 1 : 0;
    }

    private static AudioManager _p;

    public static AudioManager instance
    {
        get
        {
            if (_p == null)
            {
                GameObject existing = GameObject.Find("AudioManager");
                if (existing != null)
                {
                    _p = existing.GetComponent<AudioManager>();
                }
            }
            if (_p == null)
            {
                GameObject prefab = (GameObject)Resources.Load("AudioManager");
                _p = Instantiate<GameObject>(prefab).GetComponent<AudioManager>();
                _p.name = "AudioManager";
                // Only the prefab copy is kept across scenes here; an object found in the scene
                // keeps its own lifetime.
                DontDestroyOnLoad(_p);
            }
            return _p;
        }
    }

    public static AudioFxClip GetAudioFxClip(string clipName)
    {
        // Returns the first clip whose name contains the text, or null if none match; a short name
        // can match a longer one earlier in the list.
        return instance.audioFxClips.Find(x => x.name.Contains(clipName));
    }

    public static void PlayFxClip(string clipName, float volume = 1.0f)
    {
        // clipName must match a clip, because the result is used without a null check.
        GetAudioFxClip(clipName).Play(volume);
    }
}

[System.Serializable]
public class AudioFxClip
{
    public string name;
    public AudioClip audioClip;
    [Range(0, 1)]
    public float volume = 1;
    /// <summary>
    /// Each Play picks a random pitch between x and y, so (1,1) always plays at normal pitch.
    /// </summary>
    public Vector2 pitchRange = new Vector2(1, 1);


    public AudioFxClip()
    {
        volume = 1;
    }

    public void Play()
    {
        Play(volume);
    }
    public void Play(float volume)
    {
        AudioManager.PlayAudioFx(audioClip, volume, Random.Range(pitchRange.x, pitchRange.y), false);
    }
}
