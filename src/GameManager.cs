/*
 * Per-scene game controller reached through the static P, which is set in Awake. It pushes global
 * shader colors and a running time value. For non-menu scenes it mirrors the environment for the
 * right-side player, then runs a timed start sequence: referee, camera, online readiness, fade-out
 * and start sound. It also forwards ground queries to the main path curve and fades audio before
 * scene changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// True only when this client plays the Right position. Online matches use it to turn the
    /// environment around.
    /// </summary>
    public bool reverseCam
    {
        get
        {
            if (Match.GetMyPositoin() == SessionPosition.Right)
                return true;
            else
                return false;
        }
    }

    public float gravity = 9.8f;

    public Color levelGIColor=Color.white;
    public Color levelGIColor_b=Color.black;
    public float shakeScale = 1;
    /// <summary>
    /// Hidden from the inspector and set to 35 in Awake, so the 42 initializer is replaced at
    /// startup.
    /// </summary>
    [HideInInspector]
    public float maxBulletSpeed=42;

    private void Awake()
    {
        Shader.SetGlobalColor("_CustomGIColor",levelGIColor);
        Shader.SetGlobalColor("_CustomGIColor_a",levelGIColor_b);
        P = this;

        maxBulletSpeed = 35;

        if (!isMenu)
        {
            // Editor test matches are switched to offline before the match type is read again
            // below.
            if (Match.GetMatchType() == MatchType.EditorTest)
                Match.MakeOffline();


            switch (Match.GetMatchType())
            {
                case MatchType.NormalOnline:
                case MatchType.Leauge:
                case MatchType.Challange:
                case MatchType.Clan:
                case MatchType.RequestMatch:
                    // Only online match types rotate the environment root: 180 degrees on Y when
                    // reverseCam is true, otherwise 0.
                    if (envRootRev)
                        envRootRev.eulerAngles = new Vector3(0, reverseCam?180:0, 0);
                    break;


                default:
                    break;
            }
        }
    }

    public static GameManager P;

    public bool isMenu;
    public bool canUse;
    public bool freez;
    public float wind;

    public UnityEngine.Audio.AudioMixerGroup audioFxMixGroup;

    public bool isOfflineMode;
   
    public PatchCurve mainWay;
    public PatchCurve mountColliderWay;
    public Transform downLimitTransform;
    public Transform headHill;
    public LayerMask hillMask;

    public GameObject healthNumber_perfab;
    public GameObject damageCircle_perfab;
    public Transform mainLayerTransform;

    public CameraPoint gameCamraController;

    public Color tanckWheelParticleColor;

    public Color tankWheelTrailColor;

    public AdvanceCanvas hillAdvanceCanvas;

    public Transform envRootRev;

    float gameTime;

  

    IEnumerator Start()
    {
        AudioManager.SetAudioFxEffect(audioFxMixGroup);
        AudioManager.SetMusicVolume("garage", 0,1);

        // Restores normal speed, whatever scale the previous scene left.
        Time.timeScale = 1;
        if (!isMenu)
        {
            GameReferee.P.StratReferee();

            // Waits two frames after starting the referee before refreshing the camera.
            yield return true;
            yield return true;

            GameCameraCntroller.P.Refresh(true);

            yield return new WaitForSeconds(1.5f);

			gameCamraController.Set(0.03f);

            if(IsOnlineGame())
            {
                Match.ReadyToPlay();
            }


            yield return new WaitForSeconds(.3f);

            FadeScreen.FadeOut();
            AudioManager.InGameSfxVolume(1);

            yield return new WaitForSeconds(1);
            AudioManager.PlayAudioFx(ShareResource.instance.startGameAudioClip, .6f, 1f, true, 0f);
        }
    }

   
    void Update()
    {
        // Uses scaled delta time, so _customTime stops advancing while timeScale is 0.
        gameTime += Time.deltaTime;

        Shader.SetGlobalFloat("_customTime",gameTime);

    }

    public bool CanUse()
    {
        return canUse;
    }

    public static void SetCanUse(bool state)
    {
        P.canUse = state;
    }

    public bool IsOnlineGame()
    {
		return GameStaticData.data.gameMode ==GameMode.OnlineSinglePlayer
			|| GameStaticData.data.gameMode ==GameMode.OnlineBot
			|| GameStaticData.data.gameMode ==GameMode.OnllineTowPlayer;
    }

	public bool IsOnlineBot()
	{
		return GameStaticData.data.gameMode ==GameMode.OnlineBot;
	}
		
	public bool IsOnlineTowPlayer()
	{
		return GameStaticData.data.gameMode ==GameMode.OnllineTowPlayer;
	}

    public void LoadLevelFade(string sceneName)
    {
        // Master audio fades to silence over 0.5 seconds while the scene loads with a fade and
        // loading text.
        AudioManager.FadeMasterVolume(0,.5f);
        LevelManager.LoadScene(sceneName, true, true);
    }

    IEnumerator _LoadLevelFade(string sceneName)
    {
        FadeScreen.FadeIn();



        yield return new WaitForSeconds(.3f);

        // After a fixed 0.3 s wait, checks each frame until the fade ends, then loads the scene
        // synchronously.
        while(FadeScreen.IsFadeing())
        {
            yield return true;
        }
        UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);


        
    }

    /// <summary>
    /// Reads the static P rather than this instance and returns the nearest point on mainWay.
    /// </summary>
    public Vector2 GetNearestPointToGround(Vector3 p)
    {
        return P.mainWay.NearestPoint3D(p);
    }

    public Vector3 GetNearestAndUpperXToGround(float x)
    {
        return P.mainWay.NearestXPoint3D(x);
    }

    public static float simulateTimeScale;
}
