/*
 * Exercises the game's side services on a started scene. Each test calls Game.Start, then drives
 * frames with Game.Run scripts or EngineLoop.Step. It then checks fields on the singleton Api
 * objects, the recorded analytics events, or lines captured from the Unity log. Logs gathers log
 * text while it is open, and Until steps frames until a condition holds, since fetch continuations
 * and downloads finish on other threads. The image test runs a small HTTP server on a loopback
 * port, so downloads need no outside network.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Firebase.Analytics;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

namespace RunnerTests;

using Assert = Xunit.Assert;

// The services beside the game (remote config, analytics and push, ads, the Firebase leaderboard,
// image downloads, debug overlays), on the scene the player builds.
public class ServiceTests
{
    // What the game logged while it is open.
    private sealed class Logs : IDisposable
    {
        /// <summary>
        /// The log callback and Find can run on different threads, so both lock this list.
        /// </summary>
        private readonly List<string> m_lines = new List<string>();

        /// <summary>
        /// Subscribing here means only messages logged after construction are kept; Dispose must
        /// run so the handler does not outlive the test.
        /// </summary>
        public Logs() { Application.logMessageReceived += Add; }

        public void Dispose() { Application.logMessageReceived -= Add; }

        /// <summary>
        /// Ordinal prefix match, copied to an array under the lock, so callers can count it while
        /// logging goes on.
        /// </summary>
        public string[] Find(string start) { lock (m_lines) return m_lines.Where(l => l.StartsWith(start, StringComparison.Ordinal)).ToArray(); }

        public int Count(string start) { return Find(start).Length; }

        /// <summary>
        /// Only the message text is kept, so Find cannot tell errors from plain logs.
        /// </summary>
        private void Add(string text, string stackTrace, LogType type) { lock (m_lines) m_lines.Add(text); }
    }

    // Runs frames until the condition holds (downloads run on other threads), for at most ten
    // seconds of real time.
    private static void Until(Func<bool> condition, string what)
    {
        // The condition is checked before any step, so one that already holds costs no frames; the
        // 5 ms sleep gives worker threads time between frames.
        for (var start = DateTime.UtcNow; !condition(); Thread.Sleep(5))
        {
            Assert.True(DateTime.UtcNow - start < TimeSpan.FromSeconds(10), "timed out: " + what);
            EngineLoop.Step();
        }
    }

    // The fetch's continuation copies remote config in the first frames; ads begin one game
    // second after the fetch with the ids it copied.
    private static void StartCopied()
    {
        Game.Start();
        // SpinUntil steps no frames, so this waits on real time for up to 5000 ms; a
        // TimeDelayShowAds of 1 is the value remote config copies in.
        Assert.True(SpinWait.SpinUntil(() => GoogleMobileAdsDemoScript.Api.TimeDelayShowAds == 1, 5000), "remote config copied");
    }

    [Fact]
    public void RemoteConfigDefaultsReachAdsScoreAndKeepRunningOnEveryFetch()
    {
        Game.Start();
        var ads = GoogleMobileAdsDemoScript.Api;
        // RatioScoreMet reaching 3 is taken as the sign that the first fetch's values have been
        // copied.
        Until(() => ScoreManager.Api.RatioScoreMet == 3, "first fetch copied");
        // Banner, interstitial and rewarded video ids for Android, then the same three for iOS, in
        // that order.
        Assert.Equal(new[] { "ca-app-pub-3940256099942544/6300978111", "ca-app-pub-3940256099942544/1033173712", "ca-app-pub-3940256099942544/5224354917",
            "ca-app-pub-3940256099942544/2934735716", "ca-app-pub-3940256099942544/4411468910", "ca-app-pub-3940256099942544/1712485313" },
            new[] { ads.idBannerAndroid, ads.idInterstitialAdAndroid, ads.idRewardBasedVideoAdAndroid, ads.idBannerIos, ads.idInterstitialAdIos, ads.idRewardBasedVideoAdIos });
        // TimeDelayShowAds is a long, hence 1L in the tuple.
        Assert.Equal((false, true, true, 1L), (ads.EnableBanner, ads.EnableInterstitial, ads.EnableVideo, ads.TimeDelayShowAds));
        Assert.Equal((1L, 3L, 3L), (ScoreManager.Api.RatioScoreCoin, ScoreManager.Api.RatioScoreMet, GameModel.Api.MaxKeepRunning));

        // The next fetch, ten seconds after the first pass (which also waited one for the ads),
        // copies the values again.
        ScoreManager.Api.RatioScoreCoin = ScoreManager.Api.RatioScoreMet = GameModel.Api.MaxKeepRunning = 0;
        // Zeroing first shows the three values come back from the next fetch rather than staying
        // from the first.
        Game.Run("wait 11");
        Until(() => GameModel.Api.MaxKeepRunning == 3 && ScoreManager.Api.RatioScoreMet == 3 && ScoreManager.Api.RatioScoreCoin == 1, "second fetch copied");

        // A run's score: 10 m and 2 coins.
        GameControl.Api.UpdateScoreMet(10);
        GameControl.Api.UpdateScoreCoin(2);
        // With RatioScoreMet 3 and RatioScoreCoin 1, the score is 10 × 3 + 2 × 1 = 32.
        Assert.Equal(32, ScoreManager.Api.CurrentScore);
    }

    [Fact]
    public void AnalyticsLogsEachEventWithItsParameterAndThePushTokenIsLogged()
    {
        using (var logs = new Logs())
        {
            StartCopied();
            // Each script line types into an input, clicks a named button or waits game seconds;
            // these clicks lead to the leaderboard, payment and character events checked below.
            Game.Run("type [Input] Name Ann\nclick [Button] OK\nclick [Button] Leaderboard\nwait 0.5\nclick [Button] Close\n" +
                     "click [Button] NextCharacter\nclick [Button]UnlockByGold\nclick [Button] PrevCharacter\nwait 2");
            GameModel.Api.IsPlayTutorial = true;
            Game.Run("click [Button] StartGame\nwait 6");
            // 100 damage ends the run, and three seconds later the KeepRunning offer is on screen.
            GameControl.Api.AttackDamageToPlayer(100);
            Assert.Contains("[Button] KeepRunning", Game.Run("wait 3\nshow"));
            // The next rewarded video grants, so keeping the run going completes and is logged.
            RewardBasedVideoAd.GrantNextReward = true;
            Game.Run("click [Button] KeepRunning\nwait 2");
            // A second death, this time declined with CloseKeep, which ends the run so the scores
            // are logged.
            GameControl.Api.AttackDamageToPlayer(100);
            Game.Run("wait 3\nclick [Button] CloseKeep\nwait 2");

            var score = GameModel.Api.HighScore;
            Assert.True(score > 0);
            var events = FirebaseAnalytics.LoggedEvents;
            // Each entry is the event name, then name=value for its parameter; Get_Score is logged
            // with two spaces, once with 0 and once with the final high score.
            foreach (var expected in new[] { "Open_Leaderboard", "Payment_Type Type=GOLD", "Payment_Content Type=hero_racer", "Play_Gameplay",
                "Play_Gameplay_Char Character=COP", "Play_Gameplay_User UserName=Ann", "Based_Video_Rewarded", "Keep_Running_By_Video_Ads_Completed",
                "Get_Score  Score=0", "Get_Score  Score=" + score, "Get_HighScore Score=" + score })
            {
                Assert.Contains(expected, events);
            }
            // Single needs exactly one token line, and the pattern needs a non-empty token without
            // whitespace.
            Assert.Matches("^Received Registration Token: \\S+$", logs.Find("Received Registration Token").Single());
        }
    }

    [Fact]
    public void AdsLoadAfterTheFirstFetchRollByRatiosReArmAndPayOnlyWhenGranted()
    {
        using (var logs = new Logs())
        {
            StartCopied();
            var ads = GoogleMobileAdsDemoScript.Api;
            Game.Run("wait 1");
            // One game second after the copy no interstitial has loaded; the next second brings
            // one interstitial and one video, and no banner because EnableBanner is false.
            Assert.Equal(0, logs.Count("Ads: interstitial ca-app-pub"));
            Game.Run("wait 1");
            Assert.Equal((1, 1, 0), (logs.Count("Ads: interstitial ca-app-pub-3940256099942544/1033173712 loaded"),
                logs.Count("Ads: rewarded video ca-app-pub-3940256099942544/5224354917 loaded"), logs.Count("Ads: banner")));
            ads.EnableBanner = true;
            // Calling BeginRequest directly after enabling the banner shows it at once.
            ads.BeginRequest();
            Assert.Equal(1, logs.Count("Ads: banner (smart banner, Bottom) shown"));

            // Below noAds nothing, the next interstitial ones an interstitial, the rest a video;
            // each call uses the opportunity up until TimeDelayShowAds (1 s) re-arms it.
            Game.Run("wait 1.1");
            ads.ShowAds(100, 0);
            // The first call used the opportunity but showed nothing, so this one, before the
            // re-arm, shows nothing either.
            ads.ShowAds(0, 100);
            Assert.Equal(0, logs.Count("Ads: showing"));
            Game.Run("wait 1.1");
            ads.ShowAds(0, 100);
            Assert.Equal(1, logs.Count("Ads: showing interstitial"));
            Game.Run("wait 1.1");
            ads.ShowAds(0, 100);
            Assert.Equal(2, logs.Count("Ads: showing interstitial"));
            Game.Run("wait 1.1");
            // Zero for both values picks the rewarded video.
            ads.ShowAds(0, 0);
            Assert.Equal(1, logs.Count("Ads: showing rewarded video"));

            // A video pays its caller only when granted; a timed video never pays a caller's
            // callback left from before.
            var paid = 0;
            Game.Run("wait 1.1");
            // Not granted, so this second video pays nothing and leaves its callback behind.
            ads.CallBackShowVideo(() => paid++);
            Game.Run("wait 1.1");
            RewardBasedVideoAd.GrantNextReward = true;
            ads.ShowAds(0, 0);
            Assert.Equal((3, 0), (logs.Count("Ads: showing rewarded video"), paid));
            Game.Run("wait 1.1");
            RewardBasedVideoAd.GrantNextReward = true;
            ads.CallBackShowVideo(() => paid++);
            // Granted, so the payment arrives within the call: the fourth video and paid becomes
            // 1.
            Assert.Equal((4, 1), (logs.Count("Ads: showing rewarded video"), paid));
        }
    }

    [Fact]
    public void FirebaseLeaderboardHandsTheBoardBestFirstToTheLeaderboard()
    {
        Game.Start();
        // The list is given out of order, so the board must sort it.
        GameModel.Api.UserRankList = new List<UserRankInfo>
        {
            new UserRankInfo { UserName = "Bo", Scores = 120 }, new UserRankInfo { UserName = "Ann", Scores = 900 },
            new UserRankInfo { UserName = "Cy", Scores = 40 }, new UserRankInfo { UserName = "Di", Scores = 500 },
        };
        LeaderBoardFirebase.Api.CallUpdateLeaderboard();
        // A tenth of a game second lets the update reach the UI.
        Game.Run("wait 0.1");
        // Passing true also finds the leaderboard UI while it is inactive.
        var board = UnityEngine.Object.FindObjectOfType<LeaderboardUI>(true).UserRankList;
        // Sorted by Scores, highest first, with RankIndex counting from 1.
        Assert.Equal(new[] { "1 Ann 900", "2 Di 500", "3 Bo 120", "4 Cy 40" }, board.Select(r => r.RankIndex + " " + r.UserName + " " + r.Scores));
    }

    [Fact]
    public void ImagesDownloadFromFileAndHttpIntoCachedSpritesAndPlayerPrefs()
    {
        // One 5×3 PNG backs both the file and the HTTP source, so the sizes can be checked after
        // decoding.
        var png = new Texture2D(5, 3).EncodeToPNG();
        var file = Path.Combine(Game.NewPrefsFolder(), "logo.png");
        File.WriteAllBytes(file, png);
        // Port 0 lets the system choose a free port, read back below to build the URL.
        var server = new TcpListener(IPAddress.Loopback, 0);
        server.Start();
        var hits = 0;
        // Serves one request per connection until the listener is stopped in the finally block.
        Task.Run(() =>
        {
            while (true)
            {
                using (var client = server.AcceptTcpClient())
                using (var stream = client.GetStream())
                {
                    var reader = new StreamReader(stream);
                    var request = reader.ReadLine() ?? "";
                    // Reads headers up to the blank line so the whole request is consumed before
                    // the reply.
                    while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                    Interlocked.Increment(ref hits);
                    // Only GET /logo.png gets the PNG; every other path gets a 404 with an empty
                    // body.
                    var found = request.StartsWith("GET /logo.png ");
                    var body = found ? png : new byte[0];
                    // Content-Length and Connection: close let the client read exactly the body
                    // and finish.
                    var head = Encoding.ASCII.GetBytes((found ? "HTTP/1.1 200 OK" : "HTTP/1.1 404 Not Found") +
                        "\r\nContent-Type: image/png\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                    stream.Write(head, 0, head.Length);
                    stream.Write(body, 0, body.Length);
                }
            }
        });
        var http = "http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port + "/";
        try
        {
            using (var logs = new Logs())
            {
                Game.Start();
                var images = ImageDownloadManager.Api;
                Sprite byUrl = null, byName = null, cached = null;
                var named = new List<int>();
                images.GetImage(new Uri(file).AbsoluteUri, s => byUrl = s);
                // This overload takes a name and an id and passes the id back to the callback.
                images.GetImage(http + "logo.png", "logo", 7, (s, id) => { byName = s; named.Add(id); });
                Until(() => byUrl != null && byName != null, "both images");
                Assert.Equal((5f, 3f, 5f, 3f), (byUrl.rect.width, byUrl.rect.height, byName.texture.width, byName.texture.height));
                images.GetImage(new Uri(file).AbsoluteUri, s => cached = s);
                // other.png under the same name "logo" is answered with id 8 without touching the
                // server, so images are cached by name as well as by URL.
                images.GetImage(http + "other.png", "logo", 8, (s, id) => named.Add(id));
                Assert.Same(byUrl, cached);
                Assert.Same(byUrl, images.GetDownloadedImage(new Uri(file).AbsoluteUri));
                Assert.Equal(new[] { 7, 8 }, named);
                // Only the first logo.png request reached the server.
                Assert.Equal(1, hits);

                // A bad download logs and never calls back, and the next one in line still runs.
                var called = new List<string>();
                // The 404 and the missing file each log "Download img error", while the v2
                // download still succeeds.
                images.GetImage(http + "missing.png", s => called.Add("missing"));
                images.DownloadImage(new Uri(file + ".missing").AbsoluteUri, "v1", () => called.Add("missing v1"));
                images.DownloadImage(http + "logo.png", "v2", () => called.Add("logo v2"));
                Until(() => called.Count > 0 && logs.Count("Download img error") == 2, "downloads");
                // The extra wait gives a late callback for a failed download time to show up.
                Game.Run("wait 0.2");
                Assert.Equal(new[] { "logo v2" }, called);
                var stored = new Texture2D(1, 1);
                // The downloaded bytes are kept in PlayerPrefs as base64 under the URL, and the
                // version under the URL plus "_version".
                Assert.True(stored.LoadImage(Convert.FromBase64String(PlayerPrefs.GetString(http + "logo.png"))));
                Assert.Equal((5, 3, "v2"), (stored.width, stored.height, PlayerPrefs.GetString(http + "logo.png_version")));
            }
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void DebugOverlaysDrawFrameTimeFpsAndTheLogWithItsClearButton()
    {
        Game.Start();
        // Three seconds give the frame-time and FPS readouts time to settle at the fixed 60 fps,
        // where 1000 / 60 = 16.7 ms.
        Game.Run("wait 3");
        Debug.Log("overlay marker");
        // "show" returns the drawn GUI text, one "gui:" line per label or button.
        var hidden = Game.Run("wait 0.02\nshow");
        Assert.Contains("gui: 16.7 ms (60 fps)\n", hidden);
        Assert.Contains("gui: 60.0 FPS\n", hidden);
        Assert.DoesNotContain("overlay marker", hidden);
        // L opens the log panel, which lists the marker and a Clear button.
        var screen = Game.Run("key L\nwait 0.02\nshow");
        Assert.Contains("gui: overlay marker\n", screen);
        Assert.Contains("gui: Clear\n", screen);
        // Clear empties the log, and pressing L again hides the panel along with its button.
        Assert.DoesNotContain("overlay marker", Game.Run("click Clear\nwait 0.02\nshow"));
        Assert.DoesNotContain("gui: Clear", Game.Run("key L\nwait 0.02\nshow"));
    }
}
