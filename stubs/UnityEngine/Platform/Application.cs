// Stand-in for Unity's UnityEngine.Application: the player's settings (version, platform...) as settable statics; Quit raises quitting.
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
    public static class Application
    {
        /// The game's version (Unity's bundle version); "1.0" unless set.
        public static string version { get; set; } = "1.0";
        public static string unityVersion => "2019.4.40f1";

        /// Stable for one build: the entry assembly's module id.
        public static string buildGUID => (Assembly.GetEntryAssembly() ?? typeof(Application).Assembly).ManifestModule.ModuleVersionId.ToString("N");

        /// The platform the game believes it runs on: Android unless set (the game is built for phones).
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;

        public static bool isPlaying => true;

        /// Reachable over the local network unless set (the game server is on this machine).
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static int targetFrameRate { get; set; } = -1;

        public static SystemLanguage systemLanguage
        {
            get
            {
                string lang = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
                switch (lang)
                {
                    case "ar": return SystemLanguage.Arabic;
                    case "de": return SystemLanguage.German;
                    case "es": return SystemLanguage.Spanish;
                    case "fa": return SystemLanguage.Unknown;
                    case "fr": return SystemLanguage.French;
                    case "it": return SystemLanguage.Italian;
                    case "ja": return SystemLanguage.Japanese;
                    case "ko": return SystemLanguage.Korean;
                    case "pt": return SystemLanguage.Portuguese;
                    case "ru": return SystemLanguage.Russian;
                    case "tr": return SystemLanguage.Turkish;
                    case "zh": return SystemLanguage.Chinese;
                    default: return SystemLanguage.English;
                }
            }
        }

        /// Raised by Quit; the frame loop host (Engine) listens and ends the player.
        public static event System.Action quitting;

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            quitting?.Invoke();
        }

        /// Opens a browser in Unity; here it logs the address.
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
    }

    /// Stand-in for Unity's UnityEngine.QualitySettings: holds its values.
    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }
}
