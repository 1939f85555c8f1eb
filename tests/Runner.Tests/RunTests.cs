/*
 * Drives whole runs through the same command runner as the lobby tests, stepping frames and
 * reading singletons and scene objects. Running sets prefs so the tutorial is skipped, then waits
 * past the intro. Quiet also stops MapGenerate's coroutines, so no random templates appear and a
 * test can place its own with Template. Until steps frames at 60 per second until a condition
 * holds, and Passed uses it to run until a named hazard has gone by or been put away. The tests
 * then read blood, gold, score, speed and runner position from the model and views.
 */
using System;
using System.Linq;
using GoogleMobileAds.Api;
using PathologicalGames;
using UnityEngine;
using Xunit;

namespace RunnerTests;

using Assert = Xunit.Assert;

// The jobs of a run, driven through the player's commands on the scene the player builds.
public class RunTests
{
    // A player who has done the tutorial, in a run whose intro is over.
    private static string Running()
    {
        // A fresh folder is loaded before any prefs are written, so the values land in it and
        // Game.Start reads them back.
        var folder = Game.NewPrefsFolder();
        PlayerPrefs.Load(folder);
        PlayerPrefs.SetInt("PlayTutorial", 1);
        PlayerPrefs.SetString("UserName", "Ann");
        Game.Start(folder);
        // 3.2 seconds covers the intro fade and the character load before play starts.
        Game.Run("click [Button] StartGame\nwait 3.2");
        return folder;
    }

    // A run with no random templates, for the test's own.
    private static void Quiet()
    {
        Running();
        // With the generator's coroutines stopped, the track holds only the templates the test
        // adds.
        MapGenerate.Api.StopAllCoroutines();
    }

    private static void Until(Func<bool> condition, float seconds = 10f)
    {
        // Runs seconds x 60 steps, one per frame at 60 fps. The final assert reports a timeout
        // instead of leaving later checks to fail with unclear messages.
        for (int i = 0; i < seconds * 60 && !condition(); i++) EngineLoop.Step();
        Assert.True(condition(), "timed out");
    }

    private static Transform Runner { get { return RunningManView.Api.transform; } }

    // Spawns a template of the given cells (row, col, value) at the top, as MapGenerate does.
    private static void Template(params string[] cells)
    {
        // Each cell is given as "row col value", so "2 6 d" becomes an object with row 2, col 6
        // and value "d".
        var content = string.Join(",", cells.Select(c => c.Split(' ')).Select(c => "{\"row\":" + c[0] + ",\"col\":" + c[1] + ",\"value\":\"" + c[2] + "\"}"));
        var map = new MapData(new JSONObject("{\"Mapname\":\"test\",\"symbol\":\"X\",\"MapRow\":5,\"MapCol\":8,\"Content\":[" + content + "]}"));
        // The template is placed at y 80, above the runner, so it scrolls down into it. Spawned
        // hazards are named by kind and "row,col", which is the form Spawned and Passed look up.
        MapGenerate.Api.GenerateRandomMap(map, new Vector3(0, 80, 0), 0);
    }

    private static Hazard Spawned(string name)
    {
        return UnityEngine.Object.FindObjectsOfType<Hazard>().First(h => h.name == name);
    }

    // Runs until the named hazard has passed the runner.
    private static void Passed(string name)
    {
        var hazard = Spawned(name).transform;
        // A hazard 6 units below the runner counts as past it. One that was collected or returned
        // to its pool is inactive, and that counts too.
        Until(() => !hazard.gameObject.activeInHierarchy || hazard.position.y < Runner.position.y - 6f);
    }

    [Fact]
    public void PlayLoadsTheCharacterAndStartsTheRunAfterTheIntro()
    {
        Game.Start();
        Game.Run("type [Input] Name Ann\nclick [Button] OK\nclick [Button] StartGame\nwait 0.5");
        // Half a second in, the black background covers the switch from lobby to game.
        Assert.True(Scene.Canvas.transform.Find("[Image] BlackBackground").gameObject.activeSelf);
        var loading = Game.Run("wait 1\nshow");
        Assert.Contains("music: Guitar-Mayhem (playing)", loading);
        Assert.NotNull(Scene.GameScene.transform.Find("Runner/CharacterLayer/CopPrefab"));
        Assert.DoesNotContain("[Panel] Score", loading);
        var building = UnityEngine.Object.FindObjectsOfType<Building>().First().transform;
        var y = building.position.y;
        var running = Game.Run("wait 2\nshow");
        Assert.Contains("[Panel] GameTop, [Panel] Score, [Panel] Blood", running);
        Assert.Contains("slider [Slider] Blood: 1.00", running);
        // Buildings move down as the run goes on.
        Assert.True(building.position.y < y);
        Assert.True(GameModel.Api.IsPlayerAction);
    }

    [Fact]
    public void TheTutorialTeachesTheFourSwipesOnceAndIsSaved()
    {
        var folder = Game.Start();
        Game.Run("type [Input] Name Ann\nclick [Button] OK\nclick [Button] StartGame\nwait 3.2");
        var arrow = Scene.GameScene.transform.Find("TutorialCanvas/[Image] Arrow");
        var expected = new[] { "left", "right", "up", "down" };
        for (int step = 0; step < 4; step++)
        {
            Assert.True(arrow.gameObject.activeInHierarchy);
            // Step 0 shows the arrow mirrored for a left swipe. Steps 2 and 3 turn it 90 and 270
            // degrees for up and down.
            Assert.Equal(step == 0 ? -1f : 1f, arrow.localScale.x);
            Assert.Equal(step < 2 ? 0f : step == 2 ? 90f : 270f, arrow.localEulerAngles.z, 1);
            // Waits until the tutorial has paused for input.
            Until(() => TutorialManager.Api.IsWaitingAction && TutorialManager.Api.DetalTimeCurrent < 0.01f);
            // A swipe in the wrong direction (the next one in the list) must not advance the step.
            Game.Run("swipe " + expected[(step + 1) % 4]);
            Assert.Equal(step, GameModel.Api.StepTutorial);
            Game.Run("swipe " + expected[step] + "\nwait 1.5");
            Assert.Equal(step + 1, GameModel.Api.StepTutorial);
        }
        // Blood is still full at the end, and the finished tutorial is saved so later runs skip
        // it.
        Assert.Equal(100, GameModel.Api.BloodCurrent);
        Assert.Equal(1, PlayerPrefs.GetInt("PlayTutorial"));
        Assert.False(arrow.gameObject.activeInHierarchy);
        Game.Run("wait 2.5");
        Assert.Equal(1, GameModel.Api.MetInGame);

        Game.Start(folder);
        Game.Run("click [Button] StartGame\nwait 3.2");
        Assert.False(TutorialManager.Api.IsPlayingTutorial);
        Assert.False(arrow.gameObject.activeInHierarchy);
    }

    [Fact]
    public void TheEndlessRunCountsDistanceAndScoreAndRampsTheSpeed()
    {
        Running();
        // Seeds the engine's random numbers so the choice of templates repeats from run to run.
        UnityEngine.Random.InitState(7);
        var start = MapGenerate.Api.SpeedCurrent;
        Game.Run("wait 9");
        // After 9 seconds the distance counter is 4. The score is 3 per distance unit plus 1 per
        // coin.
        Assert.Equal(4, GameModel.Api.MetInGame);
        Assert.Equal(GameModel.Api.MetInGame * 3 + GameModel.Api.CoinInGame, ScoreManager.Api.CurrentScore);
        Assert.True(MapGenerate.Api.SpeedCurrent > start + 1f);
        // Hazard kinds that must not appear this early in a run.
        var early = new[] { "Chop", "Tunnel", "Torus", "SpecialGate", "BigGate", "Stairs", "SmallGate" };
        Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<Hazard>(), h => early.Any(n => h.name.StartsWith(n)));
        var buildings = UnityEngine.Object.FindObjectsOfType<Building>();
        // Six buildings are reused, three of them at x = 28, and all stay between y -40 and 80 as
        // they wrap around.
        Assert.Equal(6, buildings.Length);
        Assert.Equal(3, buildings.Count(b => b.transform.position.x == 28f));
        Assert.All(buildings, b => Assert.InRange(b.transform.position.y, -40f, 80f));
    }

    [Fact]
    public void SwipesJumpLowJumpAndSlide()
    {
        Running();
        // The second swipe arrives mid-jump. After 0.6 seconds the runner rests on the wall at x =
        // -24 and is idle again.
        Game.Run("swipe left\nswipe right");
        Assert.Equal(STATE_ACTION_PLAYER.JUMPING, GameModel.Api.StateCurrent);
        Game.Run("wait 0.6");
        Assert.Equal(-24f, Runner.position.x, 1);
        Assert.Equal(STATE_ACTION_PLAYER.NONE, GameModel.Api.StateCurrent);

        // Up is a short hop away from the wall toward the middle (x above -20) that lands back on
        // the same side.
        Game.Run("swipe up\nwait 0.4");
        Assert.True(Runner.position.x > -20f);
        Game.Run("wait 0.6");
        Assert.Equal(-24f, Runner.position.x, 1);

        var capsule = Runner.GetComponent<CapsuleCollider>();
        var sphere = Runner.GetComponent<SphereCollider>();
        // Sliding swaps the capsule collider for the sphere for about a second.
        Game.Run("swipe down");
        Assert.True(sphere.enabled && !capsule.enabled);
        Game.Run("wait 1");
        Assert.True(capsule.enabled && !sphere.enabled);
    }

    [Fact]
    public void HazardsInTheLaneHurtPilesPoisonBandagesHealCoinsPay()
    {
        Quiet();
        // The pile and the col-6 objects are met in order from row 4 down to row 0. The cylinder
        // at col 1 is not in the runner's lane.
        Template("4 7 p1", "2 6 d", "2 1 d", "1 6 r", "0 6 b");
        var poison = Runner.Find("Effects/PoisonParticle").gameObject;
        Passed("Pile 4,7");
        // The pile costs 10 blood and starts the poison effect.
        Assert.Equal(90, GameModel.Api.BloodCurrent);
        Assert.True(poison.activeSelf);
        // Waits for the hit blink to switch the renderer off.
        Until(() => !RunningManView.Api.meshRenderer.enabled, 1f);
        Passed("Cylinder 2,6");
        // The cylinder takes 20 more blood, and a hit particle plays from the effect pool.
        Assert.Equal(70, GameModel.Api.BloodCurrent);
        Assert.Contains(PoolManager.Pools["EffectHazardPool"].GetComponentsInChildren<PlayParticle>(), p => p.gameObject.activeSelf);
        Passed("Coin 1,6");
        Assert.Equal(1, GameModel.Api.GoldCurrent);
        Passed("Bandage 0,6");
        // The bandage heals 20, and after the UI updates the blood slider reads 0.9.
        Assert.Equal(90, GameModel.Api.BloodCurrent);
        Game.Run("wait 0.5");
        Assert.Equal(0.9f, Scene.Canvas.GetComponentInChildren<UnityEngine.UI.Slider>().value, 2);
    }

    [Theory]
    [InlineData(Mystery.MYSTERYBOX_ENUM.SHIELD, 80, 80, 0)]
    [InlineData(Mystery.MYSTERYBOX_ENUM.MAGNET, 80, 60, 1)]
    [InlineData(Mystery.MYSTERYBOX_ENUM.MANDAGE, 100, 80, 0)]
    public void AMysteryBoxGivesItsPowerUp(Mystery.MYSTERYBOX_ENUM kind, int bloodAfterBox, int bloodAtEnd, int gold)
    {
        Quiet();
        // Reflection sets each mystery item's ratio to 100 for the wanted kind and 0 for the
        // others, so every box gives that kind.
        foreach (var mystery in PoolManager.Pools["HazardPool"].GetComponentsInChildren<Mystery>(true))
        {
            var items = (System.Collections.IList)typeof(Mystery).GetField("m_listItem", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(mystery);
            foreach (var item in items)
            {
                var type = item.GetType().GetField("m_typeMystery");
                item.GetType().GetField("m_ratio").SetValue(item, (Mystery.MYSTERYBOX_ENUM)type.GetValue(item) == kind ? 100f : 0f);
            }
        }
        // The cylinder before the box takes blood from 100 to 80. After that, a shield blocks the
        // second cylinder, a magnet pulls in the coin at 0,1 outside the lane, and a bandage heals
        // to 100 before the next hit.
        Template("4 6 d", "2 6 m", "0 6 d", "0 1 r");
        Passed("Mystery 2,6");
        Assert.Equal(bloodAfterBox, GameModel.Api.BloodCurrent);
        Passed("Cylinder 0,6");
        Game.Run("wait 0.5");
        Assert.Equal(bloodAtEnd, GameModel.Api.BloodCurrent);
        Assert.Equal(gold, GameModel.Api.GoldCurrent);
    }

    [Fact]
    public void DeathOffersKeepRunningUpToItsLimitThenEndsInTheLobby()
    {
        Running();
        Game.Run("wait 2");
        // Full damage kills the runner and opens the keep-running popup.
        GameControl.Api.AttackDamageToPlayer(100);
        var popup = Game.Run("wait 1.5\nshow");
        Assert.Contains("[Panel] KeepMain", popup);
        Assert.Contains("text [Text] KeepScore: SCORE <color=#03B050FF>" + ScoreManager.Api.CurrentScore + "</color>", popup);
        // Without a granted video, keep running does nothing: the popup stays and blood stays at
        // 0.
        Assert.Contains("[Panel] KeepMain", Game.Run("wait 2\nclick [Button] KeepRunning\nwait 1.5\nshow"));
        Assert.Equal(0, GameModel.Api.BloodCurrent);

        for (int keep = 1; keep <= 3; keep++)
        {
            RewardBasedVideoAd.GrantNextReward = true;
            // Revival puts the runner on the wall opposite the one it died on, at x = -24 x side
            // and y = -10, with 50 blood.
            var side = Math.Sign(Runner.position.x);
            Assert.DoesNotContain("[Panel] KeepMain", Game.Run("click [Button] KeepRunning\nwait 0.5\nshow"));
            Assert.Equal(50, GameModel.Api.BloodCurrent);
            Assert.Equal(-24f * side, Runner.position.x, 1);
            Assert.Equal(-10f, Runner.position.y, 1);
            GameControl.Api.AttackDamageToPlayer(100);
            // After the third revival the popup is not offered again, so the run ends; the last
            // wait is therefore shorter.
            Game.Run(keep < 3 ? "wait 2.5" : "wait 1.5");
        }
        var end = Game.Run("show");
        Assert.DoesNotContain("[Panel] KeepMain", end);
        Assert.Contains("[Panel] EndTop", end);
        var score = ScoreManager.Api.CurrentScore;
        // The end screen returns to the lobby and saves the score as the high score.
        var lobby = Game.Run("wait 1.5\nshow");
        Assert.Contains("[Button] StartGame", lobby);
        Assert.Contains("text [Text]HighScore: " + score, lobby);
        Assert.Equal(score.ToString(), PlayerPrefs.GetString("HighScore"));
        Assert.False(Scene.GameScene.activeSelf);
    }

    [Fact]
    public void ClosingThePopupEndsTheRunAndSavesGold()
    {
        Quiet();
        // Two coins in the lane. Closing the popup without reviving ends the run and saves the 2
        // gold collected.
        Template("1 6 r", "0 6 r");
        Passed("Coin 0,6");
        GameControl.Api.AttackDamageToPlayer(100);
        Game.Run("wait 1.5\nclick [Button] CloseKeep\nwait 1.5");
        Assert.Equal("2", PlayerPrefs.GetString("Gold"));
        Assert.Equal(STATE_IN_GAME.LOBBY, GameState.Api.StateGameCurrent);
    }

    [Fact]
    public void SettingsPauseThePlayAndResumeIt()
    {
        Running();
        Game.Run("click [Button] Setting");
        // Opening settings during play sets timeScale to 0, so the scene stops moving.
        Assert.Equal(0f, Time.timeScale);
        var building = UnityEngine.Object.FindObjectsOfType<Building>().First().transform;
        var at = building.position.y;
        Game.Run("wait 1");
        Assert.Equal(at, building.position.y);
        Game.Run("click [Button] Exit\nwait 0.5");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(building.position.y < at);
    }

    [Fact]
    public void DestroyedScriptsLeaveTheGameAndSkillEvents()
    {
        Running();
        var parts = new MonoBehaviour[] { UnityEngine.Object.FindObjectOfType<CharacterEffectManager>(true), UnityEngine.Object.FindObjectOfType<TopCanvasUI>(true),
            TutorialManager.Api, UnityEngine.Object.FindObjectOfType<KeepRunningUI>(true), CharacterInfoUI.Api, UnityEngine.Object.FindObjectOfType<PlayerHandleCollision>(true) };
        foreach (var part in parts) UnityEngine.Object.Destroy(part);
        Game.Run("wait 0.1");
        var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
        // Gathers every delegate field on both singletons and checks that no handler belongs to a
        // destroyed component, so each of these components unsubscribes when it is destroyed.
        var handlers = new object[] { GameControl.Api, SkillControl.Api }.SelectMany(api => api.GetType().GetFields(flags).Select(f => f.GetValue(api)))
            .OfType<Delegate>().SelectMany(d => d.GetInvocationList());
        Assert.DoesNotContain(handlers, h => parts.Contains(h.Target));
    }

    [Fact]
    public void EveryRunStartsAtTheSameSpeed()
    {
        Running();
        var first = MapGenerate.Api.SpeedCurrent;
        Game.Run("wait 20");
        GameControl.Api.AttackDamageToPlayer(100);
        // A 20-second run speeds up. Dying and starting again must bring the speed back to its
        // first value.
        Game.Run("wait 1.5\nclick [Button] CloseKeep\nwait 8\nclick [Button] StartGame\nwait 3.2");
        Assert.Equal(first, MapGenerate.Api.SpeedCurrent, 1);
    }
}
