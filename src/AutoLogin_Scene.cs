/*
 * Runs a startup login screen: it loads MainMenu in the background with activation held back,
 * connects to the server (trying a social account link first when no login token is stored) and
 * animates a connecting message. Server results arrive through the static On handlers, which reach
 * the scene through P and swap the shown window. Once logged in, GoToGame waits at least three
 * seconds from the last connect and for the load to reach 0.9, then fades and activates the scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using TMPro;

public class AutoLogin_Scene : MonoBehaviour {
    public static AutoLogin_Scene P = null;//global

    static float startTime;
    /// <summary>
    /// Static so GoToGame and the static coroutine share the same pending MainMenu load.
    /// </summary>
    static AsyncOperation loadLevelProgress; 
    public TextMeshProUGUI message;

    public WindowsOpener tryAgainWindow;
    public WindowsOpener forceUpdateWindow;
    public WindowsOpener UpdateWindow;
    public WindowsOpener serverMaintenanceWindow;
    public WindowsOpener serverProblemWindow;
    public WindowsOpener accountNotFoundWindow;

    void Awake() {
        P = this;
    }

	void Start () {
        // Unity holds progress at 0.9 while allowSceneActivation is false, so MainMenu loads
        // during login but only appears once the fade callback allows it.
        loadLevelProgress = SceneManager.LoadSceneAsync("MainMenu");
        loadLevelProgress.allowSceneActivation = false;

        // Both the success and the error callback of the link continue to ConnectProcess, so a
        // failed link never stops the connection attempt.
        if(GameNetwork.IsExistLoginToken) {
            ConnectProcess();
        } else {
            SocialAccountManager.Link_GooglePlayService(() => {
                ConnectProcess();
            },
            (error) => {
                ConnectProcess();
            });
        }
    }

    /// <summary>
    /// Cycles the shown dots through none, one, two and three every half second; the loop ends as
    /// soon as any handler clears or replaces the connecting text.
    /// </summary>
    IEnumerator ShowConnectingEffect() {
        message.text = "Connecting to server";
        string dots = string.Empty;
        while(message.text.Contains("Connecting to server")) {
            message.text = "Connecting to server<space=3>" + dots;
            dots += ".";
            if(dots.Length > 3) {
                dots = string.Empty;
            }
            yield return new WaitForSeconds(0.5f);
        }
        yield return null;
    }


    void ConnectProcess() {
        startTime = Time.time;
        GameNetwork.instance.ConnectToServer();

        message.text = string.Empty;
        StartCoroutine(ShowConnectingEffect());
    }


    /// <summary>
    /// Compares Application.version, parsed as an invariant-culture float, with
    /// GameNetwork.lastVersion. Example: version "1.5" against lastVersion 1.6 opens UpdateWindow;
    /// "1.2.3" does not parse, so it goes straight to GoToGame.
    /// </summary>
    public static void OnLoginToServer() {
        float currentVersion;
        if(float.TryParse(Application.version , System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out currentVersion)) {
            if(GameNetwork.lastVersion > currentVersion) {
                P.UpdateWindow.Open();
            } else {
                P.GoToGame();
            }
        } else {
            P.GoToGame();
        }
    }


    /// <summary>
    /// The wait coroutine runs on GameNetwork.instance, so it depends on that object's lifetime
    /// rather than this component's; without a login it retries instead.
    /// </summary>
    public void GoToGame() {
        HideAllWindows();
        if(GameNetwork.IsLogin()) {
            GameNetwork.instance.StartCoroutine(GoToGameProccess(loadLevelProgress));
        } else {
            TryAgain();
        }
    }

    static IEnumerator GoToGameProccess(AsyncOperation loadLevelProgress) {
        // Waits until both three seconds have passed since startTime and progress reaches 0.9, the
        // value Unity stops at while activation is blocked.
        while(Time.time - startTime < 3f || loadLevelProgress.progress < 0.9f) {
            yield return true;
        }

        FadeScreenManager.FadeIn(() => {
            loadLevelProgress.allowSceneActivation = true;
            FadeScreenManager.FadeOut(null, 1f);
        }, 1f, 1f, true);
    }

    public void OnCanNotConnectToServer() {
        CheckInternetConnection(() => {
            //bağlantı var
            tryAgainWindow.GetComponent<ElementRefrence>().GetElement<TextMeshProUGUI>("title").text = "Connection Faild! Please Try Again";
            tryAgainWindow.Open();
            message.text = string.Empty;
        },() => {
            //bağlantı yok
            tryAgainWindow.GetComponent<ElementRefrence>().GetElement<TextMeshProUGUI>("title").text = "Check Your Internet Connection";
            tryAgainWindow.Open();
            message.text = string.Empty;
        });
    }

    /// <summary>
    /// Callbacks can fire before this returns, when the device reports no network, or up to five
    /// seconds later after the ping.
    /// </summary>
    public void CheckInternetConnection(System.Action OnAvalable, System.Action OnNotAvalable = null) {
        StartCoroutine(CheckInternetConnectionProccess(OnAvalable, OnNotAvalable));
    }

    IEnumerator CheckInternetConnectionProccess(System.Action OnAvalable, System.Action OnNotAvalable) {
        if(Application.internetReachability == NetworkReachability.NotReachable) {
            if(OnNotAvalable != null) {
                OnNotAvalable();
            }
            yield break;
        }

        // This local shadows the static startTime, so the ping timeout leaves the connect timer
        // untouched.
        float startTime = Time.time;
        int timeout = 5;
        Ping ping = new Ping("8.8.8.8");
        // Polls every 0.1 s for up to five seconds; a ping done in time counts as available, one
        // still pending counts as not available.
        while(!ping.isDone && Time.time < startTime + timeout) {
            yield return new WaitForSeconds(0.1f);
        }
        if(ping.isDone) { 
            if(OnAvalable != null) {
                OnAvalable();
            }
        } else {
            if(OnNotAvalable != null) {
                OnNotAvalable();
            }
        }
    }

    

    public void PlayOffline() {//UI
        GameStaticData.data.gameMode = GameMode.OfflineTowPlayer;
        Match.MakeOffline();
        AnalyticsManager.DesignEvent(AnalyticsManager.Event.Button , AnalyticsManager.Event.PracticeOffline_Connection);
        LevelManager.LoadScene("level_OldDesert" , fade: true  , loadingText: true);
    }

    public void TryAgain() {
        HideAllWindows();
        AnalyticsManager.DesignEvent(AnalyticsManager.Event.Button , AnalyticsManager.Event.Login , AnalyticsManager.Event.ReTry);
        ConnectProcess();
    }

    public void UpdateGame() {
        if(Application.platform == RuntimePlatform.Android) {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.raltaren.tanktotank");
        }
        if(Application.platform == RuntimePlatform.IPhonePlayer) {
            Application.OpenURL("https://itunes.apple.com");
        }
    }

    /// <summary>
    /// Each static server handler returns when no login scene instance exists; otherwise it shows
    /// only its own window and clears the message, which also ends the connecting animation.
    /// </summary>
    public static void OnAccountNotFound() {
        if(P == null) {
            return;
        }

        P.HideAllWindows();
        P.accountNotFoundWindow.Open();
        P.message.text = string.Empty;
    }

    public static void OnForceUpdateRequired() {
        if(P == null) {
            return;
        }

        P.HideAllWindows();
        P.forceUpdateWindow.Open();
        P.message.text = string.Empty;
    }

    public static void OnServerError() {
        if(P == null) {
            return;
        }

        P.HideAllWindows();
        P.serverProblemWindow.Open();
        P.message.text = string.Empty;
    }

    public static void OnServerOnMaintenance() {
        if(P == null) {
            return;
        }

        P.HideAllWindows();
        P.serverMaintenanceWindow.Open();
        P.message.text = string.Empty;
    }


    private void HideAllWindows() {
        tryAgainWindow.Hide();
        forceUpdateWindow.Hide();
        serverMaintenanceWindow.Hide();
        serverProblemWindow.Hide();
        accountNotFoundWindow.Hide();
    }

    public void CreatNewAccount() {
        GameNetwork.SetLoginToken("NO_TOKEN");
    }
}
