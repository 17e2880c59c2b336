/*
 * Shows rewarded video ads per Zone and rations them with two online values for each zone: a
 * "<zone>_finishedAds" count and a "<zone>_timer" cooldown. ShowAds plays the "rewardedVideo"
 * placement, and each fully watched ad raises that zone's count. ReadyAdsCount reports how many
 * views are left once the cooldown has run out. Once a second, Update checks the Spin and Upgrade
 * zones. When a zone's cooldown is over and its count has reached the limit, Update restarts the
 * cooldown and zeroes the count.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
public class AdsManager : MonoBehaviour
{
    private static AdsManager _p;

    /// <summary>
    /// Prefers an existing scene object named "AdsManager" and instantiates the Resources prefab
    /// only when none is found; renaming the copy lets later Find calls reach it.
    /// </summary>
    public static AdsManager instance
    {
        get
        {
            if (_p == null)
            {
                GameObject obj = GameObject.Find("AdsManager");
                if (obj != null)
                {
                    _p = obj.GetComponent<AdsManager>();
                }
            }
            if (_p == null)
            {
                GameObject prefab = (GameObject)Resources.Load("AdsManager");
                _p = Instantiate<GameObject>(prefab).GetComponent<AdsManager>();
                _p.name = "AdsManager";
            }
            return _p;
        }
    }

    /// <summary>
    /// One field serves every request: if a second ad is shown before the first reports, the first
    /// ad's result goes to the newer callback.
    /// </summary>
    private System.Action<AdsShowResult> resultCallbackCustom;

    /// <summary>
    /// Views allowed per zone in each cooldown; ReadyAdsCount subtracts the finished count from it.
    /// </summary>
    public int count;
    public int adsCoinValue;
    public string googlePlayGameId;
    public string appleGameId;


    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
        // The second argument is the SDK's test-mode flag.
        Advertisement.Initialize(googlePlayGameId, true);
    }

    private float lTime;
    void Update()
    {
        // Runs the zone checks about once per second rather than every frame.
        if (Time.time - lTime > 1f)
        {
            CUpdate(Zone.Spin);
            CUpdate(Zone.Upgrade);
            lTime = Time.time;
        }
    }

    void CUpdate(Zone zone)
    {
        if (GameNetwork.Exist())
        {
            // Both conditions are needed: with count 3 and 2 finished views nothing resets, even
            // after the cooldown ends.
            if (GetReamingTime(zone).TotalSeconds <= 0 && GameNetwork.GetOnlinePrefsInteger(zone.ToString() + "_finishedAds", 0) >= count)
            {
                // Both zones restart with the same spin cooldown length from ShareResource.
                GameNetwork.AddOrUpdateOnlineTimer(zone.ToString() + "_timer", ShareResource.instance.adsSpinTimer.TotalSecondes());
                GameNetwork.SetOnlinePrefsInteger(zone.ToString() + "_finishedAds", 0);
            }
        }
    }

    bool _ShowAds(System.Action<AdsShowResult> resultCallBack, Zone zone)
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            resultCallbackCustom = resultCallBack;
            ShowOptions options = new ShowOptions();
            options.resultCallback = (result) =>
            {
                switch (result)
                {
                    case UnityEngine.Advertisements.ShowResult.Finished:
                        Debug.Log("The ad was successfully shown.");
                        // Only Finished counts toward the quota; skipped and failed ads only log.
                        GameNetwork.SetOnlinePrefsInteger(zone.ToString() + "_finishedAds", GameNetwork.GetOnlinePrefsInteger(zone.ToString() + "_finishedAds", 0) + 1);
                        break;
                    case UnityEngine.Advertisements.ShowResult.Skipped:
                        Debug.Log("The ad was skipped before reaching the end.");
                        break;
                    case UnityEngine.Advertisements.ShowResult.Failed:
                        Debug.LogError("The ad failed to be shown.");
                        break;
                }

                if (resultCallbackCustom != null)
                {
                    resultCallbackCustom((AdsShowResult)result);
                }
            };

            Advertisement.Show("rewardedVideo", options);
            return true;
        }

        // When the placement is not ready, the callback is neither stored nor called.
        return false;
    }

    public static void ShowAds(System.Action<AdsShowResult> resultCallBack, Zone zone)
    {
        if (instance._ShowAds(resultCallBack, zone))
        {
            // Hold runs only when an ad was actually started.
            GameNetwork.Hold();
        }
    }


    public static int ReadyAdsCount(Zone zone)
    {
        bool ready = Advertisement.IsReady("rewardedVideo");
        // The test is >= 0, so a zero span, such as the one returned for a missing timer, still
        // yields 0.
        if (GetReamingTime(zone).TotalSeconds >= 0)
        {
            return 0;
        }
        else
        {
            // Example: count 3 with 1 finished view returns 2.
            return ready ? (instance.count - GameNetwork.GetOnlinePrefsInteger(zone.ToString() + "_finishedAds", 0)) : 0;
        }
    }

    public static TimeSpan GetReamingTime(Zone zone)
    {
        TimeSpan _span = new TimeSpan();
        OnlineTimer timer = GameNetwork.GetOnlineTimer(zone.ToString() + "_timer");
        if (timer != null)
        {
            _span = timer.RemainSpan();

        }
        else
        {
            // Creates a zero-second timer so that later calls find one; this call still returns a
            // zero span.
            GameNetwork.AddOrUpdateOnlineTimer(zone.ToString() + "_timer", 0);
        }
        return _span;
    }
}
