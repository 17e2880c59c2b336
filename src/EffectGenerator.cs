/*
 * Lazily creates one render texture per effect, points a dedicated camera at it and keeps that
 * camera drawing into it, so other code can show particle effects through the returned textures.
 * The static instance is found by scene object name or created from a Resources prefab, then
 * survives scene loads, so the cameras and textures persist across scenes. The Play methods start
 * the matching particle systems, while the getters only create and return textures.
 */
using UnityEngine;

public class EffectGenerator : MonoBehaviour
{
	/// <summary>
	/// Cached singleton. Unity's null check also treats a destroyed component as null, which
	/// triggers a fresh lookup.
	/// </summary>
	static EffectGenerator _p;

	public Camera achivmentParticleCamera1;
	RenderTexture achivmentParticleRendereTexture1;

	public Camera coinParticleCamera ;
	RenderTexture coinParticleRendereTexture1;

	public Camera spinParticleCamera1 ;
	RenderTexture spinParticleRendereTexture1;

	public Camera winParticleCamera1 ;
	RenderTexture winParticleRendereTexture1;

	public Camera missionAndGiftCamera1;
	RenderTexture missionAndGiftRendereTexture1;


	public static EffectGenerator instance
	{
		get
		{
			if (_p == null)
			{
				GameObject g = GameObject.Find("EffectGenerator");
				if(g != null)
				{
					_p = g.GetComponent<EffectGenerator>();
				}
			}

			if(_p == null)
			{
				// No scene object was found, so the prefab is spawned and renamed without the
				// "(Clone)" suffix, letting the next Find by name succeed.
				GameObject prefab = (GameObject)Resources.Load("EffectGenerator");
				_p = GameObject.Instantiate(prefab).GetComponent<EffectGenerator>();
				_p.name = "EffectGenerator";
			}
			return _p;
		}
	}

	/// <summary>
	/// The texture is created only on the first call, and later calls return the same one. Render()
	/// fills it at once so the first caller never gets an empty frame, and enabling the camera
	/// keeps it drawing into the texture on every frame after that.
	/// </summary>
	public static RenderTexture GetAchivmentParticle1()
	{
		if(instance.achivmentParticleRendereTexture1 == null)
		{
			// 256x256 with no depth buffer (depth 0). DontSave keeps the texture out of saved
			// scenes and stops it from being unloaded as an unused asset.
			instance.achivmentParticleRendereTexture1 = new RenderTexture(256, 256, 0);
			instance.achivmentParticleRendereTexture1.hideFlags = HideFlags.DontSave;

			instance.achivmentParticleCamera1.enabled = true;
			instance.achivmentParticleCamera1.targetTexture = instance.achivmentParticleRendereTexture1;
			instance.achivmentParticleCamera1.Render();
		}

		return instance.achivmentParticleRendereTexture1;
	}

	public static RenderTexture GetCoinParticle()
	{
		if(instance.coinParticleRendereTexture1 == null)
		{
			instance.coinParticleRendereTexture1 = new RenderTexture(256, 256, 0);
			instance.coinParticleRendereTexture1.hideFlags = HideFlags.DontSave;
			
			instance.coinParticleCamera.enabled = true;
			instance.coinParticleCamera.targetTexture = instance.coinParticleRendereTexture1;
			instance.coinParticleCamera.Render();
		}
		
		return instance.coinParticleRendereTexture1;
	}

	public  ParticleSystem spinParticle ;

	public static RenderTexture GetSpinParticle1()
	{
		if(instance.spinParticleRendereTexture1 == null)
		{
			// A wider 1024x512 target, unlike the 256x256 achievement, coin and mission textures.
			instance.spinParticleRendereTexture1 = new RenderTexture(1024, 512, 0);
			instance.spinParticleRendereTexture1.hideFlags = HideFlags.DontSave;
			
			instance.spinParticleCamera1.enabled = true;
			instance.spinParticleCamera1.targetTexture = instance.spinParticleRendereTexture1;
			instance.spinParticleCamera1.Render();
		}
		
		return instance.spinParticleRendereTexture1;
	}


	public ParticleSystem winParticle ;
	public static RenderTexture WinSpinParticle1()
	{
		if(instance.winParticleRendereTexture1 == null)
		{
			instance.winParticleRendereTexture1 = new RenderTexture(1024, 512, 0);
			instance.winParticleRendereTexture1.hideFlags = HideFlags.DontSave;
			
			instance.winParticleCamera1.enabled = true;
			instance.winParticleCamera1.targetTexture = instance.winParticleRendereTexture1;
			instance.winParticleCamera1.Render();
		}
		
		return instance.winParticleRendereTexture1;
	}

	public ParticleSystem missionAndGiftParticle;
	public static RenderTexture MissionAndGiftParticle()
	{
		if(instance.missionAndGiftRendereTexture1 == null)
		{
			instance.missionAndGiftRendereTexture1 = new RenderTexture(256, 256, 0);
			instance.missionAndGiftRendereTexture1.hideFlags = HideFlags.DontSave;
			
			instance.missionAndGiftCamera1.enabled = true;
			instance.missionAndGiftCamera1.targetTexture = instance.missionAndGiftRendereTexture1;
			instance.missionAndGiftCamera1.Render();
		}
		
		return instance.missionAndGiftRendereTexture1;
	}

	public static void PlaySpinParticleEffect()
	{
		instance.spinParticle.Play();
	}

	public static void PlayWinParticleEffect()
	{
		instance.winParticle.Play();
	}

	public static void PlayMissionAndGiftEffect()
	{
		instance.missionAndGiftParticle.Play();
	}

	void Awake()
	{
		// Keeps the object, its cameras and its textures alive across scene loads, so the cached
		// _p stays valid.
		DontDestroyOnLoad(gameObject);
	}
}
