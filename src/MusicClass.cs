using UnityEngine;

/// <summary>
/// A named music track: AudioManager fades its source toward volume while it is the current music.
/// </summary>
[System.Serializable]
public class MusicClass
{
    public string name;
    public AudioSource aduioSource;
    public float volume = 1;
}
