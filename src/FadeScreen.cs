/*
 * Fades a full-screen black Image using static state, so FadeIn and FadeOut can be called without
 * an instance. FadeIn aims at black, FadeOut aims at clear, and Update eases the value toward that
 * target.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof (Image))] 
public class FadeScreen : MonoBehaviour 
{
	public static FadeScreen f = null;
	static bool fadeToBlack = false;
	static float fadeValue = 0;

	Image fadeImage;		
	// Use this for initialization
	void Start () 
	{
		fadeImage = GetComponent<Image>();
		fadeImage.color = Color.black;

		fadeValue = 1;
		fadeToBlack = true;
	}

	void Update () {

		if(GameReferee.P.IsTimeSimulating())
		{
			fadeValue = 1;
		}
		else if(fadeToBlack)
		{
			// Unscaled time keeps the fade running when timeScale is 0; at 2 per second, a full
			// fade takes half a second.
			fadeValue = Mathf.MoveTowards(fadeValue, 1, Time.unscaledDeltaTime * 2);
		}
		else 
		{
			fadeValue = Mathf.MoveTowards(fadeValue, 0, Time.unscaledDeltaTime * 2);
		}

		fadeImage.color = Color.Lerp(new Color(0, 0, 0, 0), new Color(0, 0, 0, 1), fadeValue);
		fadeImage.enabled = fadeValue > 0;
		
	}

	public static bool IsFadeing()
	{
		if(fadeValue == 0 || fadeValue == 1)
				return false;
		else return true;
	}

	public static void FadeIn()
	{
		fadeToBlack = true;
	}

	public static void FadeOut()
	{
		fadeToBlack = false;
	}
}
