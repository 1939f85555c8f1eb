// The start of the game here: builds the scene, runs frames of 1/60 s and turns typed commands
// (one a line, from standard input) into touches, clicks and key presses. The game's logs go to
// standard error; `show` prints what the screen shows to standard output.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Lean.Touch;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        Scene.Build();
        EngineLoop.Run(0.5f);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            if (line == "quit") break;
            var error = Command(line);
            if (error != null) Console.Error.WriteLine("? " + error);
        }
    }

    // Runs one command; gives an error message, or null.
    public static string Command(string line)
    {
        var verb = line.Split(' ')[0];
        var argument = line.Substring(verb.Length).Trim();
        switch (verb)
        {
            case "wait":
                float seconds;
                if (!float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) return "wait takes seconds";
                EngineLoop.Run(seconds);
                return null;
            case "swipe":
                var delta = argument == "left" ? new Vector2(-200, 0) : argument == "right" ? new Vector2(200, 0)
                    : argument == "up" ? new Vector2(0, 200) : argument == "down" ? new Vector2(0, -200) : Vector2.zero;
                if (delta == Vector2.zero) return "swipe left|right|up|down";
                foreach (var swipe in UnityEngine.Object.FindObjectsOfType<LeanFingerSwipe>()) swipe.Swipe(delta);
                EngineLoop.Step();
                return null;
            case "click":
                return Click(argument);
            case "type":
                // The field's name may hold spaces: the text is what follows it.
                var field = UnityEngine.Object.FindObjectsOfType<InputField>()
                    .Where(f => argument == f.name || argument.StartsWith(f.name + " ")).OrderByDescending(f => f.name.Length).FirstOrDefault();
                if (field == null) return "no input field in " + argument;
                field.text = argument.Substring(field.name.Length).Trim();
                EngineLoop.Step();
                return null;
            case "toggle":
                var toggle = Find<Toggle>(argument);
                if (toggle == null) return "no toggle " + argument;
                return Click(argument);
            case "key":
                KeyCode key;
                if (!Enum.TryParse(argument, true, out key)) return "no key " + argument;
                Input.PressKey(key);
                EngineLoop.Step();
                return null;
            case "show":
                Console.Write(Show());
                return null;
            default:
                return "unknown command " + verb;
        }
    }

    private static T Find<T>(string name) where T : Component
    {
        return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.name == name);
    }

    // Presses the UI element with that name (pointer down, up, click), or an OnGUI button.
    private static string Click(string name)
    {
        var target = UnityEngine.Object.FindObjectsOfType<Selectable>().FirstOrDefault(s => s.name == name);
        if (target == null)
        {
            if (!GUI.Drawn.Contains(name)) return "no button " + name;
            GUI.PendingClick = name;
            EngineLoop.Step();
            return null;
        }
        var data = new PointerEventData(EventSystem.current);
        ExecuteEvents.Execute(target.gameObject, data, ExecuteEvents.pointerDownHandler);
        ExecuteEvents.Execute(target.gameObject, data, ExecuteEvents.pointerUpHandler);
        ExecuteEvents.Execute(target.gameObject, data, ExecuteEvents.pointerClickHandler);
        EngineLoop.Step();
        return null;
    }

    // Active, and not inside a group faded out to nothing.
    private static bool Visible(Component c)
    {
        for (var t = c.transform; t != null; t = t.parent)
        {
            var group = t.GetComponent<CanvasGroup>();
            if (group != null && group.alpha <= 0f) return false;
        }
        return c.gameObject.activeInHierarchy;
    }

    private static bool OnScreen(Transform t) { return t.gameObject.activeInHierarchy && t.position.y > -45f && t.position.y < 60f; }

    private static string Round(Vector3 p) { return string.Format(CultureInfo.InvariantCulture, "({0:0.0}, {1:0.0})", p.x, p.y); }

    // What the screen shows: open panels, texts, sliders, buttons and toggles of the UI, what
    // OnGUI drew, the lobby's model, the music, the runner and the hazards on screen.
    public static string Show()
    {
        var text = new StringBuilder();
        var canvas = Scene.Canvas.GetComponentsInChildren<Transform>();
        text.AppendLine("panels: " + string.Join(", ", canvas.Where(t => t.name.StartsWith("[Panel]") && Visible(t)).Select(t => t.name)));
        foreach (var label in Scene.Canvas.GetComponentsInChildren<Text>().Where(l => l.enabled && l.text.Length > 0 && Visible(l)))
            text.AppendLine("text " + label.name + ": " + label.text);
        foreach (var slider in Scene.Canvas.GetComponentsInChildren<Slider>().Where(Visible))
            text.AppendLine(string.Format(CultureInfo.InvariantCulture, "slider {0}: {1:0.00}", slider.name, slider.value));
        text.AppendLine("buttons: " + string.Join(", ", Scene.Canvas.GetComponentsInChildren<Button>().Where(b => b.interactable && Visible(b)).Select(b => b.name)));
        foreach (var toggle in Scene.Canvas.GetComponentsInChildren<Toggle>())
            text.AppendLine("toggle " + toggle.name + ": " + (toggle.isOn ? "on" : "off"));
        foreach (var drawn in GUI.Drawn)
        {
            var lines = drawn.TrimEnd('\n').Split('\n');
            if (lines.Length > 6) text.AppendLine("gui: (" + (lines.Length - 6) + " lines above)");
            foreach (var l in lines.Skip(Math.Max(0, lines.Length - 6))) text.AppendLine("gui: " + l);
        }
        foreach (var character in UnityEngine.Object.FindObjectsOfType<CharacterSelected>().SelectMany(c => c.GetComponentsInChildren<Character>()))
            text.AppendLine("model: " + character.CharacterType + (character.GetComponentInChildren<SkinnedMeshRenderer>().material.shader.name == "Unlit/Gray" ? " (locked)" : ""));
        var music = SoundManager.Api.GetComponent<AudioSource>();
        if (music != null && music.clip != null) text.AppendLine("music: " + music.clip.name + (music.isPlaying ? " (playing)" : ""));
        if (Scene.GameScene.activeInHierarchy)
        {
            var runner = RunningManView.Api.transform;
            var model = GameModel.Api;
            text.AppendLine(string.Format(CultureInfo.InvariantCulture, "runner: {0} {1} blood {2} distance {3} coins {4} score {5} speed {6:0.0}",
                Round(runner.position), model.StateCurrent, model.BloodCurrent, model.MetInGame, model.CoinInGame, ScoreManager.Api.CurrentScore,
                MapGenerate.Api.SpeedCurrent));
            foreach (var arrow in Scene.GameScene.GetComponentsInChildren<DirectionTutorial>())
            {
                var z = Mathf.RoundToInt(arrow.transform.localEulerAngles.z);
                text.AppendLine("tutorial arrow: " + (z == 90 ? "up" : z == 270 ? "down" : arrow.transform.localScale.x < 0 ? "left" : "right"));
            }
            foreach (var hand in Scene.GameScene.GetComponentsInChildren<HandTutorial>())
                text.AppendLine("tutorial hand: " + Round(hand.transform.localPosition));
            foreach (var hazard in Scene.GameScene.GetComponentsInChildren<Hazard>().Where(h => OnScreen(h.transform) && !(h is Building)))
                text.AppendLine("hazard " + hazard.name + " " + Round(hazard.transform.position));
            var buildings = Scene.GameScene.GetComponentsInChildren<Building>().Where(b => OnScreen(b.transform));
            text.AppendLine("buildings: " + string.Join(" ", buildings.Select(b => Round(b.transform.position))));
        }
        return text.ToString();
    }
}
