/*
 * Initializes the mobile ads SDK and loads banner, interstitial and rewarded video ads, using ids
 * and enable flags that the Remote Config script writes onto its public fields. Start wires up the
 * rewarded video events. BeginRequest, called once the config is applied, schedules the first
 * interstitial and video loads and creates and shows the banner if it is enabled. ShowAds is
 * throttled by a flag that LateUpdate re-arms every TimeDelayShowAds seconds, and it picks no ad,
 * an interstitial or a video from a random percentage. After an interstitial or video is shown or
 * closed, a coroutine loads the next one a second later.
 */
using System.Collections;
using Firebase.Analytics;
using GoogleMobileAds.Api;
using UnityEngine;

public class GoogleMobileAdsDemoScript : MonoSingleton<GoogleMobileAdsDemoScript>
{
    [Header("ID ADMOD ANDROID")]
    public string idBannerAndroid;
    public  string idInterstitialAdAndroid;
    public string idRewardBasedVideoAdAndroid;
    [Header("ID ADMOD IOS")]
    public string idBannerIos;
    public string idInterstitialAdIos;
    public string idRewardBasedVideoAdIos;

    /// <summary>
    /// EnableBanner is read only in BeginRequest, so changing it later neither creates nor hides a
    /// banner. EnableInterstitial and EnableVideo are checked on every ShowAds call and by the
    /// reload coroutines.
    /// </summary>
    public bool EnableBanner;
    public bool EnableInterstitial;
    public bool EnableVideo;
    /// <summary>
    /// Seconds between ShowAds calls that are allowed to pick an ad. At 0 or below, LateUpdate
    /// re-arms the flag every frame.
    /// </summary>
    public long TimeDelayShowAds;

    private BannerView bannerView;
    private InterstitialAd interstitial;
    private NativeExpressAdView nativeExpressAdView;
    private RewardBasedVideoAd rewardBasedVideo;

    /// <summary>
    /// Exponentially smoothed frame time, updated in Update.
    /// </summary>
    private float deltaTime = 0.0f;
    /// <summary>
    /// Starts true, so the first ShowAds call can show an ad without waiting for LateUpdate.
    /// </summary>
    private bool isShowAds = true;
    private float timeCountAppearAds = 0;

    /// <summary>
    /// Set by CallBackShowVideo, cleared by ShowAds before a randomly chosen video, and invoked by
    /// the reward handler. It stays set after being invoked until it is replaced or cleared.
    /// </summary>
    private System.Action callbackRewawrdVideo;

    public static string OutputMessage
    {
        set { outputMessage = value; }
    }
    private static string outputMessage = string.Empty;

    public void Start()
    {
        // Keeps this object alive across scene loads, so the subscriptions and loaded ads survive
        // scene changes.
        DontDestroyOnLoad(this);
        // Khởi tạo application với App ID của bạn
        string appId = "ca-app-pub-3940256099942544~3347511713";
        MobileAds.SetiOSAppPauseOnBackground(true);

        // Khởi tạo GoogleMobile Ads SDK.
        MobileAds.Initialize(appId);

        // The events of this shared instance are subscribed only here, once. Later loads in
        // RequestRewardBasedVideo reuse these handlers without subscribing again.
        this.rewardBasedVideo = RewardBasedVideoAd.Instance;
        // Called when an ad request has successfully loaded.
        this.rewardBasedVideo.OnAdLoaded += this.HandleRewardBasedVideoLoaded;
        // Called when an ad request failed to load.
        this.rewardBasedVideo.OnAdFailedToLoad += this.HandleRewardBasedVideoFailedToLoad;
        // Called when an ad is shown.
        this.rewardBasedVideo.OnAdOpening += this.HandleRewardBasedVideoOpened;
        // Called when the ad starts to play.
        this.rewardBasedVideo.OnAdStarted += this.HandleRewardBasedVideoStarted;
        // Called when the user should be rewarded for watching a video.
        this.rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
        // Called when the ad is closed.
        this.rewardBasedVideo.OnAdClosed += this.HandleRewardBasedVideoClosed;
        // Called when the ad click caused the user to leave the application.
        this.rewardBasedVideo.OnAdLeavingApplication += this.HandleRewardBasedVideoLeftApplication;
    }

    /// <summary>
    /// Expected to run once after the config is applied, because each call creates a new BannerView
    /// and starts another load coroutine. The banner is shown in the same frame it is requested,
    /// without waiting for it to load, while the interstitial and video loads start a second later.
    /// </summary>
    public  void BeginRequest()
    {
         StartCoroutine(requestBegin());

        if (EnableBanner)
        {
            RequestBanner();
            ShowBanner();
        }
    }

    IEnumerator waitShowBanner()
    {
        yield return new WaitForSeconds(2f);
        ShowBanner();
    }

    /// <summary>
    /// Counts seconds with Time.deltaTime and, once the count reaches TimeDelayShowAds, resets it
    /// and re-arms isShowAds. The count runs whether or not an ad was shown. With a 5 second delay,
    /// a ShowAds call made 4 seconds into a cycle is re-armed 1 second later.
    /// </summary>
    private void LateUpdate()
    {
        timeCountAppearAds += Time.deltaTime;

        if(timeCountAppearAds >= TimeDelayShowAds)
        {
            timeCountAppearAds = 0;
            isShowAds = true;

        }
    }
    /// <summary>
    /// The ratios are percentages, and percent falls in 0 to 99 because the integer Random.Range
    /// excludes its maximum. For ShowAds(30, 50), rolls 0 to 29 show nothing, 30 to 79 an
    /// interstitial, and 80 to 99 a video. The flag is cleared even when the roll picks nothing or
    /// the chosen format is disabled or not loaded, so the call still uses up the slot.
    /// </summary>
    public void ShowAds(int ratioNoAds,int ratioInterstitial)
    {
        if (!isShowAds)
            return;
        isShowAds = false;
        int percent = Random.Range(0, 100);

        if (percent < ratioNoAds)
        {

        }
        else if (percent < ratioInterstitial + ratioNoAds)
        {
            if (EnableInterstitial)
            {
                ShowInterstitial();
            }
        }
        else
        {
            if (EnableVideo)
            {
                // Clears any action left by an earlier CallBackShowVideo, so a randomly chosen
                // video grants nothing extra.
                callbackRewawrdVideo = null;
                ShowRewardBasedVideo();
            }
        }
    }

    /// <summary>
    /// Waits one real-time second, which ignores Time.timeScale, then loads the interstitial and
    /// the video on separate frames. Unlike the reload coroutines, it does not check
    /// EnableInterstitial or EnableVideo.
    /// </summary>
    IEnumerator requestBegin()
    {
        yield return new WaitForSecondsRealtime(1f);
        yield return null;
        RequestInterstitial();
        yield return null;
        RequestRewardBasedVideo();
    }

    /// <summary>
    /// Started both right after an interstitial is shown and when one closes. Each run replaces the
    /// current interstitial through RequestInterstitial, and a disabled format ends the coroutine
    /// without loading.
    /// </summary>
    IEnumerator startRequestInterstitial()
    {
        if (EnableInterstitial)
        {
            yield return new WaitForSecondsRealtime(1f);
            RequestInterstitial();
        }
    }

    /// <summary>
    /// Started both right after a video is shown and when it closes. The video is reloaded on the
    /// shared instance only while EnableVideo is true.
    /// </summary>
    IEnumerator startRequestVideo()
    {
        if (EnableVideo)
        {
            yield return new WaitForSecondsRealtime(1f);
            RequestRewardBasedVideo();
        }
    }

    public void Update()
    {
        // Moves 10% of the way toward the current frame time each frame. For example, 0.016 with a
        // 0.026 frame becomes 0.017.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
    }

    public  void OnGUI()
    {
    }

    // Returns an ad request with custom ad targeting.
    private AdRequest CreateAdRequest()
    {
        // Every banner, interstitial, native express and video request carries this same set of
        // test devices, keyword, targeting and extra.
        return new AdRequest.Builder()
            .AddTestDevice("SIMULATOR")
            .AddTestDevice("0123456789ABCDEF0123456789ABCDEF")
            .AddKeyword("game")
            .SetGender(Gender.Male)
            .SetBirthday(new System.DateTime(1985, 1, 1))
            .TagForChildDirectedTreatment(false)
            .AddExtra("color_bg", "9B30FF")
            .Build();
    }

    /// <summary>
    /// Reads idBannerAndroid at call time, so the banner uses whatever id the config applied last.
    /// </summary>
    private void RequestBanner()
    {
                    string adUnitId = idBannerAndroid;

        // Create a smart banner at the bottom of the screen.
        this.bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Bottom);
        // Register for ad events.
        this.bannerView.OnAdLoaded += this.HandleAdLoaded;
        this.bannerView.OnAdFailedToLoad += this.HandleAdFailedToLoad;
        this.bannerView.OnAdOpening += this.HandleAdOpened;
        this.bannerView.OnAdClosed += this.HandleAdClosed;
        this.bannerView.OnAdLeavingApplication += this.HandleAdLeftApplication;
        // Load a banner ad.
        this.bannerView.LoadAd(this.CreateAdRequest());
    }

    /// <summary>
    /// Destroys the previous interstitial before replacing it, and attaches the handlers to each
    /// new object because subscriptions belong to the object that is replaced.
    /// </summary>
    private void RequestInterstitial()
    {

        string adUnitId = idInterstitialAdAndroid;

        // Clean up interstitial ad before creating a new one.
        if (this.interstitial != null)
        {
            this.interstitial.Destroy();
        }

        // Create an interstitial.
        this.interstitial = new InterstitialAd(adUnitId);

        // Register for ad events.
        this.interstitial.OnAdLoaded += this.HandleInterstitialLoaded;
        this.interstitial.OnAdFailedToLoad += this.HandleInterstitialFailedToLoad;
        this.interstitial.OnAdOpening += this.HandleInterstitialOpened;
        this.interstitial.OnAdClosed += this.HandleInterstitialClosed;
        this.interstitial.OnAdLeavingApplication += this.HandleInterstitialLeftApplication;
        // Load an interstitial ad.
        this.interstitial.LoadAd(this.CreateAdRequest());
    }

    /// <summary>
    /// Uses a fixed id and a fixed 320 by 150 size at the top of the screen, and destroys any
    /// earlier view first.
    /// </summary>
    private void RequestNativeExpressAdView()
    {
        string adUnitId = "ca-app-pub-3940256099942544/1072772517";

        if (this.nativeExpressAdView != null)
        {
            this.nativeExpressAdView.Destroy();
        }

        AdSize adSize = new AdSize(320, 150);
        this.nativeExpressAdView = new NativeExpressAdView(adUnitId, adSize, AdPosition.Top);

        // Register for ad events.
        this.nativeExpressAdView.OnAdLoaded += this.HandleNativeExpressAdLoaded;
        this.nativeExpressAdView.OnAdFailedToLoad += this.HandleNativeExpresseAdFailedToLoad;
        this.nativeExpressAdView.OnAdOpening += this.HandleNativeExpressAdOpened;
        this.nativeExpressAdView.OnAdClosed += this.HandleNativeExpressAdClosed;
        this.nativeExpressAdView.OnAdLeavingApplication += this.HandleNativeExpressAdLeftApplication;
        // Load a Native Express ad.
        this.nativeExpressAdView.LoadAd(this.CreateAdRequest());
    }

    /// <summary>
    /// Loads onto the shared instance, whose events were subscribed once in Start. A new load
    /// replaces whatever that instance holds.
    /// </summary>
    private void RequestRewardBasedVideo()
    {
        string adUnitId = idRewardBasedVideoAdAndroid;

        this.rewardBasedVideo.LoadAd(this.CreateAdRequest(), adUnitId);
    }

    public void ShowBanner()
    {
        if (this.bannerView != null)
        {
            this.bannerView.Show();
        }

    }

    /// <summary>
    /// Shows only an interstitial that has finished loading, then schedules the next load. A call
    /// made before that point only prints a message.
    /// </summary>
    public  void ShowInterstitial()
    {
        if (this.interstitial != null && this.interstitial.IsLoaded())
        {
            this.interstitial.Show();
            StartCoroutine(startRequestInterstitial());
        }
        else
        {
            MonoBehaviour.print("Interstitial is not ready yet");
        }
    }
    /// <summary>
    /// The action is stored before the show attempt. If no video is loaded it stays stored and runs
    /// on a later reward.
    /// </summary>
    public  void CallBackShowVideo(System.Action callback)
    {

        this.callbackRewawrdVideo = callback;
        ShowRewardBasedVideo();
    }
    /// <summary>
    /// The null branch requests a video instead of showing one. A video that is not loaded is only
    /// logged here, because loading is left to the reload coroutines.
    /// </summary>
    public void ShowRewardBasedVideo()
    {

        if (this.rewardBasedVideo != null)
        {
            if (this.rewardBasedVideo.IsLoaded())
            {
                this.rewardBasedVideo.Show();
                StartCoroutine(startRequestVideo());
            }
            else
            {
                MonoBehaviour.print("Reward based video ad is not ready yet");
            }
        }
        else
        {
            RequestRewardBasedVideo();
        }

    }

    #region Banner callback handlers

    public  void HandleAdLoaded(object sender, System.EventArgs args)
    {
    }

    public  void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
    }

    public  void HandleAdOpened(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleAdOpened event received");
    }

    public  void HandleAdClosed(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleAdClosed event received");
    }

    public  void HandleAdLeftApplication(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleAdLeftApplication event received");
    }

    #endregion Banner callback handlers

    #region Interstitial callback handlers

    public  void HandleInterstitialLoaded(object sender, System.EventArgs args)
    {
    }

    public  void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
    }

    public  void HandleInterstitialOpened(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialOpened event received");
    }

    public  void HandleInterstitialClosed(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialClosed event received");
        // Reloads after closing, in addition to the reload started when the interstitial was
        // shown.
        StartCoroutine(startRequestInterstitial());
    }

    public void HandleInterstitialLeftApplication(object sender, System.EventArgs args)
    {

        MonoBehaviour.print("HandleInterstitialLeftApplication event received");
    }

    #endregion Interstitial callback handlers

    #region NativeExpress callback handlers

    public void HandleNativeExpressAdLoaded(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleNativeExpressAdAdLoaded event received");
    }

    public void HandleNativeExpresseAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print(
            "HandleNativeExpressAdFailedToReceiveAd event received with message: " + args.Message);
    }

    public void HandleNativeExpressAdOpened(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleNativeExpressAdAdOpened event received");
    }

    public void HandleNativeExpressAdClosed(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleNativeExpressAdAdClosed event received");
    }

    public void HandleNativeExpressAdLeftApplication(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleNativeExpressAdAdLeftApplication event received");
    }

    #endregion NativeExpress callback handlers

    #region RewardBasedVideo callback handlers

    public void HandleRewardBasedVideoLoaded(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoLoaded event received");
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print(
            "HandleRewardBasedVideoFailedToLoad event received with message: " + args.Message);
    }

    public void HandleRewardBasedVideoOpened(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoOpened event received");
    }

    public void HandleRewardBasedVideoStarted(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoStarted event received");
    }

    public void HandleRewardBasedVideoClosed(object sender, System.EventArgs args)
    {
        // Reloads after the video closes, in addition to the reload started when it was shown.
        StartCoroutine(startRequestVideo());
    }

    public  void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        // Logs the analytics event and runs any stored action before printing, on every reward.
        FirebaseAnalytics.LogEvent("Based_Video_Rewarded");
        if (callbackRewawrdVideo != null)
            callbackRewawrdVideo();
        
        string type = args.Type;
        double amount = args.Amount;
        MonoBehaviour.print(
            "HandleRewardBasedVideoRewarded event received for " + amount.ToString() + " " + type);
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoLeftApplication event received");
    }

    #endregion RewardBasedVideo callback handlers
}
