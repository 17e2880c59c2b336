// Stand-in for Unity Ads' UnityEngine.Advertisements.Advertisement: no ad network here, so no ad is ever ready and a show reports Failed; only a test's TestLoadAd makes one ready.
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        private static readonly Queue<ShowResult> loadedAds = new Queue<ShowResult>();

        private static bool isInitialized;

        public static void Initialize(string gameId, bool testMode)
        {
            isInitialized = true;
            Debug.Log("Advertisement.Initialize(" + gameId + ", testMode: " + testMode + "): no ad network on this machine");
        }

        public static bool IsReady()
        {
            return IsReady(null);
        }

        public static bool IsReady(string placementId)
        {
            lock (loadedAds)
            {
                return isInitialized && loadedAds.Count > 0;
            }
        }

        /// <summary>
        /// Plays the next ad a test loaded and reports its result; with none loaded it reports Failed.
        /// The callback is called before Show returns.
        /// </summary>
        public static void Show(string placementId, ShowOptions options)
        {
            ShowResult result = ShowResult.Failed;
            lock (loadedAds)
            {
                if (isInitialized && loadedAds.Count > 0)
                    result = loadedAds.Dequeue();
            }
            Debug.Log("Advertisement.Show(" + placementId + "): " + result);
            if (options != null && options.resultCallback != null)
                options.resultCallback(result);
        }

        /// <summary>
        /// Test hook: makes one ad ready; the next Show plays it and reports result.
        /// </summary>
        public static void TestLoadAd(ShowResult result = ShowResult.Finished)
        {
            lock (loadedAds)
            {
                loadedAds.Enqueue(result);
            }
        }
    }
}
