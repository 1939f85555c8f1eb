/*
 * Drives the lobby through scripted player commands. Game.Start builds the scene and returns a
 * prefs folder, which a later Game.Start(folder) reloads. Game.Run executes newline-separated
 * commands (type, click, swipe, toggle, wait, show), and show returns a text dump of the visible
 * scene that the tests search. The tests cover the first-launch name prompt, leaderboard rank, the
 * character carousel and its three unlock paths (gold, rewarded video, store purchase), settings
 * persistence and the leaderboard list. Restarting from the same folder is how persistence across
 * launches is checked.
 */
using System.Collections.Generic;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

namespace RunnerTests;

using Assert = Xunit.Assert;

// The lobby jobs, driven through the player's commands on the scene the player builds.
public class LobbyTests
{
    /// <summary>
    /// Starts a fresh game and enters a name so the prompt closes; the half-second wait lets the
    /// leaderboard submission finish. Returns the prefs folder so a test can restart from it.
    /// </summary>
    private static string Named(string name)
    {
        var folder = Game.Start();
        Game.Run("type [Input] Name " + name + "\nclick [Button] OK\nwait 0.5");
        return folder;
    }

    [Fact]
    public void StartShowsTheLobbyOfANewPlayer()
    {
        Game.Start();
        var screen = Game.Run("show");
        // A new player starts with 0 gold, the first character selected, the name panel open and
        // the lobby music playing.
        Assert.Contains("text [Text] Gold: 0", screen);
        Assert.Contains("text [Text]HeroName: Officer Dan", screen);
        Assert.Contains("text [Text]HeroOld: 32 years old", screen);
        Assert.Contains("text [Text]HeroNationality: American", screen);
        Assert.Contains("model: COP\n", screen);
        Assert.Contains("[Button] StartGame", screen);
        Assert.Contains("[Panel] InputName", screen);
        Assert.Contains("music: Bonkers-for-Arcades (playing)", screen);
    }

    [Fact]
    public void ANameIsSavedSentToTheLeaderboardAndRanked()
    {
        var folder = Game.Start();
        // Pressing OK with an empty name keeps the prompt open.
        Assert.Contains("[Panel] InputName", Game.Run("click [Button] OK\nshow"));
        var screen = Game.Run("type [Input] Name Ann Lee\nclick [Button] OK\nwait 0.5\nshow");
        Assert.DoesNotContain("[Panel] InputName", screen);
        Assert.Contains("text [Text]Rank: Rank <color=#03B050FF>1</color>", screen);
        Assert.Contains("text [Text]HighScore: 0", screen);
        Assert.Equal("Ann Lee", PlayerPrefs.GetString("UserName"));

        // Reloading the same prefs folder must skip the prompt and fetch the rank again.
        Game.Start(folder);
        var restarted = Game.Run("wait 0.5\nshow");
        Assert.DoesNotContain("[Panel] InputName", restarted);
        Assert.Contains("text [Text]Rank: Rank <color=#03B050FF>1</color>", restarted);
        Assert.Contains("text [Text]HighScore: 0", restarted);
    }

    [Fact]
    public void ButtonsAndSwipesWalkTheStoreOrderAndShowItsPayments()
    {
        Named("Ann");
        // The carousel order is COP, RACER, FIREMAN, KNIGHT, and it wraps around: left swipes move
        // forward, and a right swipe from COP lands on KNIGHT. A locked character hides StartGame
        // and shows only its own unlock buttons.
        var racer = Game.Run("click [Button] NextCharacter\nshow");
        Assert.Contains("model: RACER (locked)", racer);
        Assert.Contains("[Button]UnlockByGold", racer);
        Assert.DoesNotContain("[Button] StartGame", racer);
        var fireman = Game.Run("swipe left\nshow");
        Assert.Contains("model: FIREMAN (locked)", fireman);
        Assert.Contains("[Button]UnlockByAds", fireman);
        Assert.Contains("model: KNIGHT (locked)", Game.Run("swipe left\nshow"));
        Assert.Contains("model: COP\n", Game.Run("swipe left\nshow"));

        var knight = Game.Run("swipe right\nshow");
        Assert.Contains("model: KNIGHT (locked)", knight);
        Assert.Contains("[Button]UnlockByGold, [Button]UnlockByInApp", knight);
        // Without a network the in-app button is not offered. Reachability is global, so it is
        // restored in finally.
        Application.internetReachability = NetworkReachability.NotReachable;
        try
        {
            // Moving away and back rebuilds the buttons under the new reachability.
            var offline = Game.Run("click [Button] PrevCharacter\nclick [Button] NextCharacter\nshow");
            Assert.Contains("[Button]UnlockByGold", offline);
            Assert.DoesNotContain("[Button]UnlockByInApp", offline);
        }
        finally
        {
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }
    }

    [Fact]
    public void GoldUnlocksACharacterOnlyWhenThereIsEnough()
    {
        var folder = Named("Ann");
        // With 0 gold the unlock click changes nothing.
        Assert.Contains("model: RACER (locked)", Game.Run("click [Button] NextCharacter\nclick [Button]UnlockByGold\nshow"));

        // Gold is stored as a string. 60 minus the price leaves 10, so RACER costs 50.
        PlayerPrefs.SetString("Gold", "60");
        Game.Start(folder);
        var screen = Game.Run("show\nclick [Button]UnlockByGold\nshow");
        Assert.Contains("model: RACER\n", screen);
        Assert.Contains("text [Text] Gold: 10", screen);
        Assert.Equal("10", PlayerPrefs.GetString("Gold"));

        Game.Start(folder);
        screen = Game.Run("show");
        Assert.Contains("model: RACER\n", screen);
        Assert.Contains("[Button] StartGame", screen);
        Assert.Contains("text [Text] Gold: 10", screen);
    }

    [Fact]
    public void ARewardedVideoUnlocksOnlyWhenItPays()
    {
        Named("Ann");
        // The first wait gives a video time to load. An ad that does not grant its reward leaves
        // the character locked.
        Game.Run("wait 2.5\nclick [Button] NextCharacter\nclick [Button] NextCharacter");
        Assert.Contains("model: FIREMAN (locked)", Game.Run("click [Button]UnlockByAds\nwait 0.5\nshow"));

        // The next video shown reports a completed reward.
        RewardBasedVideoAd.GrantNextReward = true;
        Assert.Contains("model: FIREMAN\n", Game.Run("wait 1\nclick [Button]UnlockByAds\nwait 0.5\nshow"));
        // Unlocks persist as an int flag keyed by the character's enum value.
        Assert.Equal(1, PlayerPrefs.GetInt("UnlockCharacter_" + (int)CHARACTER_TYPE.FIREMAN));
    }

    [Fact]
    public void AnInAppPurchaseUnlocksWhenTheStoreConfirmsIt()
    {
        Named("Ann");
        // Buying records the store key and keeps the character locked until the purchase is
        // confirmed.
        Game.Run("click [Button] PrevCharacter\nclick [Button]UnlockByInApp");
        Assert.Equal("hero_knight", GameModel.Api.KeyStoreBuying);
        Assert.Contains("model: KNIGHT (locked)", Game.Run("show"));

        // Confirms the product as the store would; this product id unlocks KNIGHT.
        GameControl.Api.BuyInAppSuccess("com.runner.knight");
        Assert.Contains("model: KNIGHT\n", Game.Run("wait 0.1\nshow"));
        Assert.Equal(1, PlayerPrefs.GetInt("UnlockCharacter_" + (int)CHARACTER_TYPE.KNIGHT));
    }

    [Fact]
    public void SettingsKeepTheirTogglesAndOpenTheLinks()
    {
        var folder = Named("Ann");
        var urls = new List<string>();
        // OpenURL calls show up in the log, which is how the test sees which links the buttons
        // open.
        Application.LogCallback log = (text, stack, type) => { if (text.StartsWith("OpenURL")) urls.Add(text); };
        Application.logMessageReceived += log;
        try
        {
            var screen = Game.Run("click [Button] Setting\nshow");
            Assert.Contains("[Panel] Setting", screen);
            Assert.Contains("toggle [Toggle] Sound: on", screen);
            Game.Run("toggle [Toggle] Sound\ntoggle [Toggle] Effect\nclick [Button] Rate\nclick [Button] Fanpage");
            Assert.False(SoundManager.Api._isMuteSound);
            Assert.False(SoundManager.Api._isMuteEffect);
            // After both toggles are switched off, no track shows as playing.
            Assert.DoesNotContain("(playing)", Game.Run("show"));
            Assert.Equal(new[] { "OpenURL: " + SettingUI.URL_STORE, "OpenURL: " + SettingUI.URL_FANFACE }, urls);
            Assert.DoesNotContain("[Panel] Setting", Game.Run("click [Button] Exit\nshow"));
        }
        finally
        {
            Application.logMessageReceived -= log;
        }

        // The toggled states must survive a restart from the same folder.
        Game.Start(folder);
        var restarted = Game.Run("click [Button] Setting\nshow");
        Assert.Contains("toggle [Toggle] Sound: off", restarted);
        Assert.Contains("toggle [Toggle] Effect: off", restarted);
    }

    [Fact]
    public void TheLeaderboardListsTheBestScoresFirstUpToItsLimit()
    {
        Named("Ann");
        // 25 scores from 100 to 2500 are more than the board's limit. Only MaxLeaderboard rows are
        // listed, best first, with the score comma-grouped.
        for (int i = 1; i <= 25; i++) dreamloLeaderBoard.Api.AddScore("Player " + i, i * 100, null);
        var screen = Game.Run("wait 0.5\nclick [Button] Leaderboard\nwait 0.5\nshow");
        Assert.Contains("[Panel] Leaderboard", screen);
        var rows = screen.Split('\n').Where(l => l.StartsWith("text [Text] Name: ")).ToArray();
        Assert.Equal(GameModel.Api.MaxLeaderboard, rows.Length);
        Assert.Equal("text [Text] Name: Player 25", rows[0]);
        Assert.Contains("text [Text] Score: 2,500", screen);
        Assert.DoesNotContain("[Panel] Leaderboard", Game.Run("click [Button] Close\nshow"));
    }
}
