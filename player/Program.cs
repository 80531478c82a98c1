// The player: what Unity's player does for the game here. It sets up the project's layers, tags and
// assets, registers the scenes, starts at the scene named on the command line (Intro by default),
// and runs frames driven by one command a line on standard input (see README.md).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Runs the game without a window: Main fixes the culture, Setup fills in layers, screen size and
/// every asset before the scenes are registered, then the first scene loads and Run feeds standard
/// input to Command one line at a time. Each command sets Input and EventSystem fields and advances
/// the engine by whole frames, so its effects are in place for the next command. Find and Describe
/// resolve and report objects by path in the active scene.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        // Invariant culture makes float.Parse and the number formats in Describe use a dot as
        // decimal mark whatever the machine's locale.
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        Setup();
        SceneManager.LoadScene(args.Length > 0 ? args[0] : "Intro");
        return Run(Console.In);
    }

    /// <summary>The project settings: layers, sorting layers, version, screen, assets and scenes.</summary>
    public static void Setup()
    {
        string[] layers = { "Projectile", "LevelEditArea", "PlacedObject", "PlacedObjectNoCollision", "LevelEditBg", "Avatar", "LevelCapture" };
        // Names go to indices 8 to 14, Projectile at 8 through LevelCapture at 14, the numbers the
        // asset classes use as constants.
        for (int i = 0; i < layers.Length; i++) LayerMask.names[8 + i] = layers[i];
        SortingLayer.names = new[] { "Background", "Default", "Foreground", "UI" };
        Application.version = "0.7.9";
        Screen.width = 1280;
        Screen.height = 720;
        // Order counts: LevelObjects.Register writes into the asset list that Avatars.Register
        // creates.
        Assets.Register();
        Campaign.Register();
        Avatars.Register();
        LevelObjects.Register();
        SceneManager.activeSceneChanged += (from, to) => Debug.output("scene " + to.name);
        Scenes.Register();
    }

    public static int Run(TextReader input)
    {
        string line;
        // Ends at end of input or once quit has been requested, and always returns 0.
        while (!Engine.quitRequested && (line = input.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            // A failing command is reported with its message and the loop goes on to the next
            // line.
            try { Command(line); }
            catch (Exception e) { Console.WriteLine("command failed: " + line + ": " + e.Message); }
        }
        return 0;
    }

    static void Frames(int n)
    {
        for (int i = 0; i < n && !Engine.quitRequested; i++) Engine.Step();
    }

    static void Command(string line)
    {
        var parts = line.Split(new[] { ' ' }, 2);
        string arg = parts.Length > 1 ? parts[1].Trim() : "";
        switch (parts[0])
        {
            case "click":
                // A click spans two frames over the target, one pressed and one released, and
                // clears pointerTarget afterwards.
                Target(Find(arg));
                Input.pointerDown = true; Frames(1);
                Input.pointerDown = false; Frames(1);
                EventSystem.pointerTarget = null;
                break;
            case "press":
                var xy = arg.Split(' ');
                // Two numbers are screen coordinates; anything else is an object path. The pointer
                // stays down until release.
                if (xy.Length == 2 && float.TryParse(xy[0], out float x) && float.TryParse(xy[1], out float y))
                    Input.pointer = new Vector3(x, y, 0);
                else Target(Find(arg));
                Input.pointerDown = true; Frames(1);
                break;
            case "move":
                var d = arg.Split(' ').Select(float.Parse).ToArray();
                // The offset is spread over 10 frames: move 100 -50 goes 10 right and 5 down each
                // frame. Fewer than two numbers throws, which Run reports.
                for (int i = 0; i < 10; i++) { Input.pointer += new Vector3(d[0] / 10, d[1] / 10, 0); Frames(1); }
                break;
            case "release":
                Input.pointerDown = false; Frames(1);
                EventSystem.pointerTarget = null;
                break;
            case "pinch":
                float dist = float.Parse(arg);
                var c = new Vector2(Screen.width / 2f, Screen.height / 2f);
                // Eleven frames with two fingers level with the screen centre, their gap growing
                // from 200 pixels to 200 + dist, so pinch 100 ends 300 apart; then one frame with
                // no fingers.
                for (int i = 0; i <= 10; i++)
                {
                    float half = (200 + dist * i / 10) / 2;
                    Input.fingers = new[] { c - new Vector2(half, 0), c + new Vector2(half, 0) };
                    Frames(1);
                }
                Input.fingers = new Vector2[0]; Frames(1);
                break;
            case "key":
                // Key names match KeyCode regardless of case; the key is held for one frame.
                var key = (KeyCode)Enum.Parse(typeof(KeyCode), arg, true);
                Input.keysHeld.Add(key); Frames(1);
                Input.keysHeld.Remove(key); Frames(1);
                break;
            case "type":
                var sp = arg.IndexOf(' ');
                // type PATH TEXT sets the InputField's text directly; with nothing after the path
                // it empties the field. The path cannot contain a space.
                Find(sp < 0 ? arg : arg.Substring(0, sp)).GetComponent<InputField>().text = sp < 0 ? "" : arg.Substring(sp + 1);
                Frames(1);
                break;
            case "clipboard":
                GUIUtility.systemCopyBuffer = arg;
                break;
            case "wait":
                // Seconds at 60 frames each, rounded, at least one: wait 0.5 runs 30 frames, wait
                // 0.001 runs one.
                Frames(Math.Max(1, (int)Math.Round(float.Parse(arg) * 60)));
                break;
            case "print":
                Console.WriteLine(Describe(arg, Find(arg)));
                break;
            case "quit":
                Engine.quitRequested = true;
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
    }

    /// <summary>Points the pointer at an object: a UI element's centre, or a world object through the main camera.</summary>
    static void Target(GameObject go)
    {
        // Only objects with a RectTransform under a Canvas count as UI and become the event
        // system's target; others are projected through the main camera, which must exist.
        if (go.transform is RectTransform rt && go.GetComponentInParent<Canvas>() != null)
        {
            Input.pointer = rt.ScreenRect().center;
            EventSystem.pointerTarget = go;
        }
        else Input.pointer = Camera.main.WorldToScreenPoint(go.transform.position);
    }

    /// <summary>An object by its path from a root, active or not; NAME[N] is the Nth of same-named siblings.</summary>
    public static GameObject Find(string path)
    {
        var names = path.Split('/');
        var candidates = SceneManager.GetActiveScene().isLoaded ? Roots() : new Transform[0];
        // A single name that matches no root is searched for among every object at any depth,
        // roots included, depth first.
        if (names.Length == 1 && !candidates.Any(t => Matches(t, names[0])))
            candidates = candidates.SelectMany(All).ToArray();
        Transform found = null;
        foreach (var name in names)
        {
            // Takes the Index-th match: Canvas/Button[1] finds root Canvas, then its second child
            // named Button.
            found = candidates.Where(t => Matches(t, name)).ElementAtOrDefault(Index(name));
            if (found == null) throw new ArgumentException("no object " + path);
            candidates = found.Cast<Transform>().ToArray();
        }
        return found.gameObject;
    }

    static Transform[] Roots() => SceneManager.GetActiveScene().GetRootGameObjects().Select(g => g.transform).ToArray();
    static Transform[] All(Transform t) => new[] { t }.Concat(t.Cast<Transform>().SelectMany(All)).ToArray();
    static string BaseName(string name) => name.Contains('[') ? name.Substring(0, name.IndexOf('[')) : name;
    /// <summary>
    /// Item[2] gives base name Item and index 2; a name without brackets gives index 0.
    /// </summary>
    static int Index(string name) => name.Contains('[') ? int.Parse(name.Substring(name.IndexOf('[') + 1).TrimEnd(']')) : 0;
    static bool Matches(Transform t, string name) => t.name == BaseName(name);

    static string Describe(string path, GameObject go)
    {
        var p = go.transform.localPosition;
        // Position is local, at most two decimals, with z shown only when it is not 0, as
        // pos=(1.5, -2).
        var s = path + ": active=" + go.activeInHierarchy + " pos=(" + p.x.ToString("0.##") + ", " + p.y.ToString("0.##") + (p.z != 0 ? ", " + p.z.ToString("0.##") : "") + ")";
        var graphic = go.GetComponent<Graphic>();
        if (graphic != null && !graphic.enabled) s += " enabled=False";
        var text = go.GetComponent<Text>();
        if (text != null) s += " text=\"" + text.text + "\"";
        var image = go.GetComponent<Image>();
        if (image != null) s += " fill=" + image.fillAmount.ToString("0.###") + " color=" + image.color;
        if (image != null && image.sprite != null) s += " image=" + image.sprite.rect.width + "x" + image.sprite.rect.height;
        var toggle = go.GetComponent<Toggle>();
        if (toggle != null) s += " isOn=" + toggle.isOn;
        var input = go.GetComponent<InputField>();
        if (input != null) s += " input=\"" + input.text + "\"";
        var sprite = go.GetComponent<SpriteRenderer>();
        if (sprite != null) s += " sprite=" + (sprite.sprite != null ? sprite.sprite.name : "none") + (sprite.enabled ? "" : " hidden");
        var body = go.GetComponent<Rigidbody2D>();
        if (body != null) s += " v=(" + body.velocity.x.ToString("0.#") + ", " + body.velocity.y.ToString("0.#") + ")";
        var line = go.GetComponent<LineRenderer>();
        if (line != null && line.enabled) s += " line=" + line.GetPosition(0) + "->" + line.GetPosition(1);
        if (go.GetComponentsInChildren<ParticleSystem>().Any(ps => ps.isPlaying)) s += " particles";
        if (go.tag != "Untagged") s += " tag=" + go.tag;
        foreach (var source in go.GetComponents<AudioSource>())
            if (source.isPlaying) s += " playing=" + source.clip.name;
        var selectable = go.GetComponent<Selectable>();
        if (selectable != null) s += " interactable=" + selectable.interactable;
        return s;
    }
}
