/*
 * Static scene-loading wrapper that either loads at once or passes the load to
 * FadeScreenManager.FadeIn as a callback, which loads the scene and then starts the fade-out.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelManager {
	public static void LoadScene(string sceneName, bool fade = true, bool loadingText = true) {
		if (!fade)
				{
						SceneManager.LoadScene(sceneName);
						return;
				}
				FadeScreenManager.FadeIn(delegate ()
				{
						SceneManager.LoadScene(sceneName);
						FadeScreenManager.FadeOut(null, 1f);
				}, 0.7f, 1.5f, loadingText);
	}

	/// <summary>
	/// Build-index variant. Its faded path always shows the loading text.
	/// </summary>
	public static void LoadScene(int sceneBuidIndex, bool fade = true)
	{
		if (!fade)
		{
			SceneManager.LoadScene(sceneBuidIndex);
			return;
		}
		FadeScreenManager.FadeIn(delegate()
		{
			SceneManager.LoadScene(sceneBuidIndex);
			FadeScreenManager.FadeOut(null, 1f);
		}, 0.7f, 1f, true);
	}

	public static void LoadSceneAsync(string sceneName, bool fade = true)
	{
		if (!fade)
		{
			AsyncOperation async = SceneManager.LoadSceneAsync(sceneName);
			// Priority 100 is set only here. In the faded branch, the async load and the fade-out
			// start together in the same callback.
			async.priority=100;
			return;
		}
		FadeScreenManager.FadeIn(delegate()
		{
			SceneManager.LoadSceneAsync(sceneName);
			FadeScreenManager.FadeOut(null, 1f);
		}, 0.7f, 1f, true);
	}

	public static Scene GetActiveScene()
	{
		return SceneManager.GetActiveScene();
	}
}
