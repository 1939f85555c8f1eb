/*
 * Starts Firebase and then keeps remote config values flowing into the game for as long as this
 * object lives. Start checks the Firebase dependencies. When they are available, or once they have
 * been fixed, it registers the messaging handlers, installs local defaults and starts the fetch
 * coroutine. If they cannot be fixed, the application quits. Each fetch pass activates the values,
 * and RefrectProperties copies them into the ad, score and game model singletons.
 */
using UnityEngine;
using System.Collections;
using Firebase.Messaging;
using Firebase;
using Firebase.Analytics;
using Firebase.RemoteConfig;
using System.Collections.Generic;
using System;
using Firebase.Unity.Editor;
using GoogleMobileAdsExample;
public class FirebaseManager : MonoSingleton<FirebaseManager>
{
    public FirebaseManager() { }
   /// <summary>
   /// Six ad unit strings that setDefaultConfig reads by index: 0 to 2 go to the Android banner,
   /// interstitial and rewarded video keys, and 3 to 5 go to the same three on iOS, so reordering
   /// the array moves values between keys.
   /// </summary>
   string [] idTest = { "ca-app-pub-3940256099942544/6300978111", "ca-app-pub-3940256099942544/1033173712" ,
     "ca-app-pub-3940256099942544/5224354917" , "ca-app-pub-3940256099942544/2934735716","ca-app-pub-3940256099942544/4411468910","ca-app-pub-3940256099942544/1712485313" };
    void Start()
    {
        // Keeps the object, and with it the fetch coroutine and the messaging handlers, alive
        // across scene loads.
        DontDestroyOnLoad(this);


        InitializeFirebaseAndStart();

    }
    void OnDestroy()
    {
    }
    public void CreateView()
    {
    }
    private void InitializeFirebaseAndStart()
    {
        Debug.Log("-1.Firebase.DependencyStatus.Availabl" + " InitializeFirebaseAndStart" );
        // Available lets setup continue at once; any other status takes the asynchronous fix path
        // below.
        var dependencyStatus = FirebaseApp.CheckDependencies();

        Debug.Log("0.Firebase.DependencyStatus.Availabl" + " InitializeFirebaseAndStart");
        if (dependencyStatus != Firebase.DependencyStatus.Available)
        {
            Debug.Log("1.Firebase.DependencyStatus.Availabl");
            // The continuation runs on the captured synchronization context, so StartCoroutine and
            // the other Unity calls inside it execute on the main thread.
            FirebaseApp.FixDependenciesAsync().ContinueWith(task =>
            {
                dependencyStatus = FirebaseApp.CheckDependencies();
                
                if (dependencyStatus == Firebase.DependencyStatus.Available)
                {
                    Debug.Log("3.Firebase.DependencyStatus.Available");
                    
                    // Same order as the synchronous branch: defaults are installed before fetching
                    // starts, so keys the server lacks fall back to them.
                    CloudMessageRegister();
                    setDefaultConfig();
                    StartCoroutine(fetch());
                }
                else
                {
                    Debug.Log(
                      "Could not resolve all Firebase dependencies: " + dependencyStatus);
                    // Unresolved dependencies end the app rather than letting it run without
                    // Firebase.
                    Application.Quit();
                }
            }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
        }
        else
        {
            Debug.Log("2.Firebase.DependencyStatus.Availabl");
            CloudMessageRegister();
            setDefaultConfig();
            StartCoroutine(fetch());
        }
    }
    private void CloudMessageRegister()
    {
        // The handlers only log, and they are attached once for each call of this method.
        FirebaseMessaging.TokenReceived += OnTokenReceived;
        FirebaseMessaging.MessageReceived += OnMessageReceived;         
    }

    public void OnTokenReceived(object sender, TokenReceivedEventArgs token)
    {
        Debug.Log("Received Registration Token: " + token.Token);
    }

    public void OnMessageReceived(object sender, MessageReceivedEventArgs e)
    {
        Debug.Log("Received a new message from: " + e.Message.From);
    }





    /// <summary>
    /// Registers a local value for every key that RefrectProperties reads, and GetValue returns
    /// these until fetched values are activated. Numbers are read back with LongValue, so ratio_met
    /// 3 becomes 3L.
    /// </summary>
    private void setDefaultConfig()
    {
        Dictionary<string, object> defaults = new Dictionary<string, object>();
        defaults.Add("idBannerAndroid", idTest[0]);
        defaults.Add("idInterstitialAdAndroid", idTest[1]);
        defaults.Add("idRewardBasedVideoAdAndroid", idTest[2]);
        defaults.Add("idBannerIos", idTest[3]);
        defaults.Add("idInterstitialAdIos", idTest[4]); 
        defaults.Add("idRewardBasedVideoAdIos", idTest[5]);
        defaults.Add("enable_ads_banner", false);
        defaults.Add("enable_ads_interstitial", true);
        defaults.Add("enable_ads_video", true);
        defaults.Add("time_appear_ads",1);
        defaults.Add("ratio_coin", 1);
        defaults.Add("ratio_met", 3);
        defaults.Add("MaxKeepRunning", 3);
        FirebaseRemoteConfig.SetDefaults(defaults);
    }
    /// <summary>
    /// Fetches every 10 seconds for as long as this object lives. Ad requests begin only once, 1
    /// second after the first fetch is started or later, when its values are copied. Copying runs
    /// on the main thread.
    /// </summary>
    public IEnumerator fetch()
    {
       
        var isRequest = false;
    while(true)
        {
            Firebase.RemoteConfig.ConfigSettings settings =
       Firebase.RemoteConfig.FirebaseRemoteConfig.Settings;
            // The settings are read, changed and assigned back as a whole on every pass.
            settings.IsDeveloperMode = true;
            Firebase.RemoteConfig.FirebaseRemoteConfig.Settings = settings;

            
            // A zero cache expiration requests fresh values on every 10 second pass instead of
            // reusing cached ones.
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
                // Activation and copying happen whether the fetch failed or not, so the singletons
                // are reassigned on every pass with whatever values are active.
                FirebaseRemoteConfig.ActivateFetched();
                RefrectProperties();
            }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
            // isRequest makes BeginRequest run only on the first pass of the loop, once the
            // values of the first fetch are copied.
            if (!isRequest) {
                isRequest = true;
                yield return new WaitForSeconds(1);
                while (!applyTask.IsCompleted) yield return null;
                GoogleMobileAdsDemoScript.Api.BeginRequest();
            }
            yield return new WaitForSeconds(10);

        }
        
    }

    /// <summary>
    /// Copies each key into its consumer: the ad unit strings, the ad switches and the ad delay go
    /// to GoogleMobileAdsDemoScript.Api, the two ratios go to ScoreManager.Api and MaxKeepRunning
    /// goes to GameModel.Api. A new default has no effect until it is also copied here.
    /// </summary>
    void RefrectProperties()
    {
        GoogleMobileAdsDemoScript.Api.idBannerAndroid= FirebaseRemoteConfig.GetValue("idBannerAndroid").StringValue;
        GoogleMobileAdsDemoScript.Api.idInterstitialAdAndroid = FirebaseRemoteConfig.GetValue("idInterstitialAdAndroid").StringValue;
        GoogleMobileAdsDemoScript.Api.idRewardBasedVideoAdAndroid = FirebaseRemoteConfig.GetValue("idRewardBasedVideoAdAndroid").StringValue;
        GoogleMobileAdsDemoScript.Api.idBannerIos = FirebaseRemoteConfig.GetValue("idBannerIos").StringValue;
        GoogleMobileAdsDemoScript.Api.idInterstitialAdIos = FirebaseRemoteConfig.GetValue("idInterstitialAdIos").StringValue;
        GoogleMobileAdsDemoScript.Api.idRewardBasedVideoAdIos = FirebaseRemoteConfig.GetValue("idRewardBasedVideoAdIos").StringValue;
        GoogleMobileAdsDemoScript.Api.EnableBanner = FirebaseRemoteConfig.GetValue("enable_ads_banner").BooleanValue;
        GoogleMobileAdsDemoScript.Api.EnableInterstitial = FirebaseRemoteConfig.GetValue("enable_ads_interstitial").BooleanValue;
        GoogleMobileAdsDemoScript.Api.EnableVideo = FirebaseRemoteConfig.GetValue("enable_ads_video").BooleanValue;
        GoogleMobileAdsDemoScript.Api.TimeDelayShowAds = FirebaseRemoteConfig.GetValue("time_appear_ads").LongValue;
        ScoreManager.Api.RatioScoreCoin = FirebaseRemoteConfig.GetValue("ratio_coin").LongValue;
        ScoreManager.Api.RatioScoreMet = FirebaseRemoteConfig.GetValue("ratio_met").LongValue;
        GameModel.Api.MaxKeepRunning = FirebaseRemoteConfig.GetValue("MaxKeepRunning").LongValue;
    }

    void testView()
    {


    }
    
}
