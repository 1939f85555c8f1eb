// Stand-in for the Google Mobile Ads Unity plugin (AdMob is not available here): ads load at once
// (a request with no ad unit id fails to load) and Show plays the ad through on the spot, raising
// the plugin's events in its order. A rewarded video grants its reward only when a test has set
// RewardBasedVideoAd.GrantNextReward: nothing in the game may set it, so by default every video
// is closed unrewarded. Each load and show is written to the log for the player's user.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public enum Gender
    {
        Unknown,
        Male,
        Female
    }

    public enum AdPosition
    {
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        Center
    }

    public sealed class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize(0, 0, true);

        private AdSize(int width, int height, bool isSmartBanner)
        {
            Width = width;
            Height = height;
            IsSmartBanner = isSmartBanner;
        }

        public AdSize(int width, int height)
            : this(width, height, false)
        {
        }

        public int Width { get; private set; }
        public int Height { get; private set; }
        public bool IsSmartBanner { get; private set; }

        public override string ToString()
        {
            return IsSmartBanner ? "smart banner" : Width + "x" + Height;
        }
    }

    public sealed class AdRequest
    {
        private AdRequest(Builder builder)
        {
            TestDevices = builder.TestDevices.AsReadOnly();
            Keywords = builder.Keywords.AsReadOnly();
        }

        public IReadOnlyList<string> TestDevices { get; private set; }
        public IReadOnlyList<string> Keywords { get; private set; }

        public override string ToString()
        {
            return "keywords [" + string.Join(", ", Keywords) + "], " + TestDevices.Count + " test devices";
        }

        public sealed class Builder
        {
            internal readonly List<string> TestDevices = new List<string>();
            internal readonly List<string> Keywords = new List<string>();

            public Builder AddTestDevice(string deviceId)
            {
                TestDevices.Add(deviceId);
                return this;
            }

            public Builder AddKeyword(string keyword)
            {
                Keywords.Add(keyword);
                return this;
            }

            // Targeting only steers which ad a server picks; there is no ad server here, so it is
            // taken and not kept.
            public Builder SetGender(Gender gender)
            {
                return this;
            }

            public Builder SetBirthday(DateTime birthday)
            {
                return this;
            }

            public Builder TagForChildDirectedTreatment(bool tagForChildDirectedTreatment)
            {
                return this;
            }

            public Builder AddExtra(string key, string value)
            {
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest(this);
            }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public static class MobileAds
    {
        public static void Initialize(string appId)
        {
            UnityEngine.Debug.Log("Ads: Mobile Ads initialized for app " + appId);
        }

        // Only an iOS app pauses while a full-screen ad shows; there is nothing to pause here.
        public static void SetiOSAppPauseOnBackground(bool pause)
        {
        }

        // Not part of the plugin: puts its process-wide state back as at a fresh app launch (a
        // new rewarded video instance without handlers, no reward pending). Tests that build a
        // new scene per test call it first.
        public static void ResetSdkState()
        {
            RewardBasedVideoAd.ResetInstance();
        }
    }

    // Shared by the banner, interstitial and native express ad: one load at a time, loaded until
    // shown (full-screen ads) or destroyed.
    public abstract class AdBase
    {
        private readonly string m_kind;
        private readonly string m_adUnitId;
        private bool m_destroyed;

        protected AdBase(string kind, string adUnitId)
        {
            m_kind = kind;
            m_adUnitId = adUnitId;
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        protected bool Loaded { get; set; }

        public void LoadAd(AdRequest request)
        {
            if (m_destroyed)
            {
                UnityEngine.Debug.Log("Ads: " + m_kind + " was destroyed, load ignored");
                return;
            }
            string error = Ads.Load(m_kind, m_adUnitId, request);
            Loaded = error == null;
            if (error != null)
            {
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = error });
            }
            else
            {
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            }
        }

        public void Destroy()
        {
            m_destroyed = true;
            Loaded = false;
        }

        protected bool Destroyed
        {
            get { return m_destroyed; }
        }

        protected string Kind
        {
            get { return m_kind; }
        }

        // A full-screen ad opens, the user watches it and closes it.
        protected void PlayThrough()
        {
            Loaded = false;
            UnityEngine.Debug.Log("Ads: showing " + m_kind + " " + m_adUnitId + ", closed by the user");
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    public sealed class BannerView : AdBase
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
            : base("banner (" + adSize + ", " + position + ")", adUnitId)
        {
        }

        public void Show()
        {
            UnityEngine.Debug.Log(Destroyed || !Loaded ? "Ads: " + Kind + " has no ad to show" : "Ads: " + Kind + " shown");
        }
    }

    public sealed class NativeExpressAdView : AdBase
    {
        public NativeExpressAdView(string adUnitId, AdSize adSize, AdPosition position)
            : base("native express ad (" + adSize + ", " + position + ")", adUnitId)
        {
        }
    }

    public sealed class InterstitialAd : AdBase
    {
        public InterstitialAd(string adUnitId)
            : base("interstitial", adUnitId)
        {
        }

        public bool IsLoaded()
        {
            return Loaded;
        }

        public void Show()
        {
            if (!Loaded)
            {
                UnityEngine.Debug.Log("Ads: interstitial is not loaded, nothing shown");
                return;
            }
            PlayThrough();
        }
    }

    public sealed class RewardBasedVideoAd
    {
        private static RewardBasedVideoAd s_instance = new RewardBasedVideoAd();

        // The reward the ad unit is set up to give.
        private const string RewardType = "coins";
        private const double RewardAmount = 10;

        private bool m_loaded;
        private string m_adUnitId;

        private RewardBasedVideoAd()
        {
        }

        // Set by a test only: the next Show plays the video to its end and grants the reward.
        // Show consumes it. Left false, the user closes the video before it pays.
        public static bool GrantNextReward { get; set; }

        public static RewardBasedVideoAd Instance
        {
            get { return s_instance; }
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            string error = Ads.Load("rewarded video", adUnitId, request);
            m_loaded = error == null;
            m_adUnitId = adUnitId;
            if (error != null)
            {
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = error });
            }
            else
            {
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool IsLoaded()
        {
            return m_loaded;
        }

        public void Show()
        {
            if (!m_loaded)
            {
                UnityEngine.Debug.Log("Ads: rewarded video is not loaded, nothing shown");
                return;
            }
            m_loaded = false;
            bool granted = GrantNextReward;
            GrantNextReward = false;
            UnityEngine.Debug.Log("Ads: showing rewarded video " + m_adUnitId + (granted ? ", watched to the end: reward granted" : ", closed before the end: no reward"));
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            if (granted)
            {
                OnAdRewarded?.Invoke(this, new Reward { Type = RewardType, Amount = RewardAmount });
            }
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        internal static void ResetInstance()
        {
            s_instance = new RewardBasedVideoAd();
            GrantNextReward = false;
        }
    }

    internal static class Ads
    {
        // Returns null when the ad loads, else the reason it failed.
        public static string Load(string kind, string adUnitId, AdRequest request)
        {
            if (string.IsNullOrEmpty(adUnitId))
            {
                UnityEngine.Debug.Log("Ads: " + kind + " failed to load: no ad unit id");
                return "Invalid request: missing ad unit id";
            }
            UnityEngine.Debug.Log("Ads: " + kind + " " + adUnitId + " loaded (" + request + ")");
            return null;
        }
    }
}

// The plugin's sample namespace, named by a using line in FirebaseManager.
namespace GoogleMobileAdsExample
{
}
