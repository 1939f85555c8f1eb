/*
 * Sets Firebase Remote Config defaults for ad unit ids, ad enable flags and an ad delay. It then
 * keeps fetching and activating remote values and copies them onto the ad script instance reached
 * through GoogleMobileAdsDemoScript.Api. Start runs the dependency check, and once dependencies
 * are available the defaults are set before the fetch coroutine begins, so reads made before any
 * fetch applies return the defaults. The fetch coroutine repeats every ten seconds for as long as
 * the component lives. On its first pass it waits for the first applied fetch before telling the
 * ad script to begin requesting ads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using Firebase;
using Firebase.RemoteConfig;
using UnityEngine.UI;
using System.Collections.Generic;

public class GenerateFirebase : MonoBehaviour
{
    #region Test ids
    /// <summary>
    /// Holds the six ids used as Remote Config defaults. Indices 0 to 2 feed the Android banner,
    /// interstitial and rewarded video keys, and 3 to 5 feed the iOS ones, so reordering the array
    /// changes which key gets which id.
    /// </summary>
    string[] idTest = new string[]
    {
        "ca-app-pub-3940256099942544/6300978111","ca-app-pub-3940256099942544/1033173712","ca-app-pub-3940256099942544/5224354917",

        "ca-app-pub-3940256099942544/2934735716","ca-app-pub-3940256099942544/4411468910","ca-app-pub-3940256099942544/1712485313"
    };
    #endregion

    void Start()
    {
        InitializeFirebaseAndStart();
    }

    void OnDestroy()
    {

    }

    public void CreateView()
    {

    }

    /// <summary>
    /// When dependencies are already available, the two setup steps run straight away. Otherwise
    /// they run only after FixDependenciesAsync finishes and a second check succeeds, and a failed
    /// check quits the application. Defaults come before the first fetch because RefrectProperties
    /// reads every key.
    /// </summary>
    void InitializeFirebaseAndStart()
    {
        DependencyStatus dependencyStatus = FirebaseApp.CheckDependencies();
        if (dependencyStatus != DependencyStatus.Available)
        {
            // The continuation runs on the main thread, where it may start a coroutine.
            FirebaseApp.FixDependenciesAsync().ContinueWith(task =>
            {
                // The fix task's own result is not inspected; availability is decided only by
                // checking again.
                dependencyStatus = FirebaseApp.CheckDependencies();
                if (dependencyStatus == DependencyStatus.Available)
                {
                    Debug.LogError("Firebase init success");
                    setDefaultConfig();
                    StartCoroutine(fetch());
                }
                else
                {
                    Debug.LogError(
                      "Could not resolve all Firebase dependencies: " + dependencyStatus);
                    Application.Quit();
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }
        else
        {
            setDefaultConfig();
            StartCoroutine(fetch());
        }
    }

    /// <summary>
    /// Each key here must match a key read in RefrectProperties, and keys with no fetched value
    /// read back these values. Dictionary.Add throws on a duplicate key. The delay default of 1 is
    /// compared by the ad script against seconds summed from Time.deltaTime.
    /// </summary>
    void setDefaultConfig()
    {
        System.Collections.Generic.Dictionary<string, object> defaults = new System.Collections.Generic.Dictionary<string, object>();
        defaults.Add("idBannerAndroid", idTest[0]);
        defaults.Add("idInterstitialAdAndroid", idTest[1]);
        defaults.Add("idRewardBasedVideoAdAndroid", idTest[2]);

        defaults.Add("idBannerIos", idTest[3]);
        defaults.Add("idInterstitialAdIos", idTest[4]);
        defaults.Add("idRewardBasedVideoAdIos", idTest[5]);

        defaults.Add("enable_ads_banner", true);
        defaults.Add("enable_ads_interstitial", true);
        defaults.Add("enable_ads_video", true);

        defaults.Add("time_appear_ads", 1);

        FirebaseRemoteConfig.SetDefaults(defaults);
    }

    /// <summary>
    /// Loops for the component's lifetime. Each pass turns on developer mode and fetches with a
    /// zero cache expiration, so each attempt asks for fresh values instead of reusing cached ones.
    /// </summary>
    public  IEnumerator fetch()
    {
        // Ensures BeginRequest is called at most once across all passes of the loop.
        bool isRequest = false;
        while (true)
        {
            var settings = FirebaseRemoteConfig.Settings;
            settings.IsDeveloperMode = true;
            FirebaseRemoteConfig.Settings = settings;


            // Activation and RefrectProperties run whether the fetch failed or succeeded. Running
            // the continuation on the captured synchronization context keeps the writes to the ad
            // script on the main thread.
            var applyTask = FirebaseRemoteConfig.FetchAsync(TimeSpan.Zero).ContinueWith(task =>
            {
                if (task.IsCanceled || task.IsFaulted)
                {
                    Debug.Log("Faild.");
                }
                else
                {
                    Debug.Log("Completed.");
                }
                FirebaseRemoteConfig.ActivateFetched();
                RefrectProperties();
            }, TaskScheduler.FromCurrentSynchronizationContext());

            // BeginRequest runs once, one second after the first fetch starts or later, once the
            // fetched values are applied on the main thread.
            if (!isRequest)
            {
                isRequest = true;
                yield return new WaitForSeconds(1f);
                while (!applyTask.IsCompleted) yield return null;
                GoogleMobileAdsDemoScript.Api.BeginRequest();

            }
            // On the first pass this wait starts only after BeginRequest, so the second fetch
            // begins at least eleven seconds after the first.
            yield return new WaitForSeconds(10f);
        }
    }

    /// <summary>
    /// Overwrites all ten ad settings on every applied fetch. The ad script reads its id fields
    /// when it requests an ad, so a changed id only affects requests made afterwards, not ads
    /// already loaded.
    /// </summary>
    void RefrectProperties()
    {

        GoogleMobileAdsDemoScript.Api.idBannerAndroid = Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("idBannerAndroid").StringValue;
        GoogleMobileAdsDemoScript.Api.idInterstitialAdAndroid = Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("idInterstitialAdAndroid").StringValue;
        GoogleMobileAdsDemoScript.Api.idRewardBasedVideoAdAndroid = Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("idRewardBasedVideoAdAndroid").StringValue;

        GoogleMobileAdsDemoScript.Api.idBannerIos = Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("idBannerIos").StringValue;
        GoogleMobileAdsDemoScript.Api.idInterstitialAdIos = Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("idInterstitialAdIos").StringValue;
        GoogleMobileAdsDemoScript.Api.idRewardBasedVideoAdIos = Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("idRewardBasedVideoAdIos").StringValue;

        GoogleMobileAdsDemoScript.Api.EnableBanner = Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("enable_ads_banner").BooleanValue;
        GoogleMobileAdsDemoScript.Api.EnableInterstitial = Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("enable_ads_interstitial").BooleanValue;
        GoogleMobileAdsDemoScript.Api.EnableVideo = Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("enable_ads_video").BooleanValue;
        // The long read here is compared in LateUpdate against a float count of seconds.
        GoogleMobileAdsDemoScript.Api.TimeDelayShowAds = Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("time_appear_ads").LongValue;

    }

    void testView()
    {

    }
}
