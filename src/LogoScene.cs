/*
 * Initializes analytics on scene start, waits for the end of the first frame, then keeps the
 * screen awake, starts the main menu music and loads the AutoLogin scene.
 */
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LogoScene : MonoBehaviour
{
    /// <summary>
    /// Static, so it keeps its value across scene loads; the first GoToGame call sets it true.
    /// </summary>
    private static bool startedGame;
    Animator animator;
    public float dpi = 250;

    void Awake()
    {
    }
    System.Collections.IEnumerator Start()
    {
        AnalyticsManager.Init();
        yield return new WaitForEndOfFrame();
        GoToGame();
    }

    public void GoToGame()
    {
        if (!startedGame)
        {
            startedGame = true;
        }

        // Stops the device screen from dimming or sleeping while the game runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        AudioManager.PlayMusic("mainMenu", 0.5f, 1);
        SceneManager.LoadScene("AutoLogin");
    }
}
