/*
 * Plays the enter or exit clip, or any clip passed in, through AudioManager.PlayAudioFx; all three
 * methods pass the same fixed arguments, so only the clip differs.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class UIButtonAudioFx : MonoBehaviour
{
	#region Variables
	public AudioClip enterClip;
	public AudioClip exitClip;
	#endregion

	#region Methods

	public void EnterEffect ()
	{
		AudioManager.PlayAudioFx (enterClip, 0.6f, 1f, false, 0f);
	}

	public void ExitEffect ()
	{
		AudioManager.PlayAudioFx (exitClip, 0.6f, 1f, false, 0f);
	}

	public void CustomEffect (AudioClip clip)
	{
		AudioManager.PlayAudioFx (clip, 0.6f, 1f, false, 0f);
	}
	#endregion
}
