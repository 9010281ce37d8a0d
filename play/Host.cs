/*
 * Drives the game from text commands. Start registers the scenes and boots Main_Menu, then Run
 * reads one command per line and Exec sends each one to the engine, until input ends or the engine
 * has quit. Click finds controls through wired, which the scene builders fill, and turns a
 * control's dotted name into a method call on its script. Show and Print write the live object
 * tree with the state a player would see.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The engine host's part: registers the scenes, loads Main_Menu, runs frames and turns typed
/// commands into a player's taps, keys and touches.
/// </summary>
public static class Host
{
    /// <summary>Each button or slider and the script its scene wires it to; the method is in its name.</summary>
    internal static readonly Dictionary<GameObject, MonoBehaviour> wired = new Dictionary<GameObject, MonoBehaviour>();

    public static void Start()
    {
        Scenes.Register();
        Engine.Boot("Main_Menu");
    }

    public static void Run(TextReader input, TextWriter output)
    {
        string line;
        // HasQuit is checked before each read, so after a quit no further line is consumed; end of
        // input also ends the loop.
        while (!Engine.HasQuit && (line = input.ReadLine()) != null)
            Exec(line, output);
        Application.Quit();
    }

    public static void Exec(string line, TextWriter output)
    {
        // Runs of spaces count as one separator; blank lines and lines starting with # do nothing.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
            return;
        string arg = words.Length > 1 ? words[1] : null;
        switch (words[0])
        {
            case "frames":
                Frames(int.Parse(arg));
                break;
            case "wait":
                // Converts seconds to frames at the current frame time: with a deltaTime of 0.02,
                // 'wait 1.5' runs 75 frames.
                Frames((int)Math.Round(Num(arg) / Time.deltaTime));
                break;
            case "click":
                Click(arg, words.Length > 2 ? words[2] : null, output);
                break;
            case "tap":
                Tap(arg, output);
                break;
            case "key":
                Engine.Key(Enum.Parse<KeyCode>(arg));
                break;
            case "touch":
                // A one-finger drag from (800, 500), the centre of the 1600 x 1000 layout; the two
                // numbers are this frame's x and y movement.
                Engine.Touch(new Touch { position = new Vector2(800, 500), deltaPosition = new Vector2(Num(arg), Num(words[2])), deltaTime = Time.deltaTime, phase = TouchPhase.Moved });
                break;
            case "pinch":
                // Two fingers either side of x 800 spreading by the given total: 'pinch 100' puts
                // them at 650 and 950, moving -50 and +50; a negative value brings them together.
                float half = Num(arg) / 2;
                Engine.Touch(
                    new Touch { position = new Vector2(700 - half, 500), deltaPosition = new Vector2(-half, 0), deltaTime = Time.deltaTime, phase = TouchPhase.Moved },
                    new Touch { position = new Vector2(900 + half, 500), deltaPosition = new Vector2(half, 0), deltaTime = Time.deltaTime, phase = TouchPhase.Moved });
                break;
            case "app-pause":
                Engine.AppPause();
                break;
            case "seed":
                UnityEngine.Random.InitState(int.Parse(arg));
                break;
            case "show":
                Show(arg, output);
                break;
            case "quit":
                Application.Quit();
                break;
            default:
                output.WriteLine("unknown command: " + words[0]);
                break;
        }
    }

    /// <summary>
    /// Invariant culture, so '0.5' parses the same on any locale.
    /// </summary>
    static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static void Frames(int count)
    {
        for (int i = 0; i < count && !Engine.HasQuit; i++)
            Engine.Frame();
    }

    /// <summary>A control is reachable while it is active and on the screen (sliding panels move off it).</summary>
    static void Click(string name, string arg, TextWriter output)
    {
        // Only wired objects qualify, so a label with the same name is never picked. Names repeat
        // across menus, for example Menu.PromptOutSettingMenu, and the first match that is active
        // and inside the screen is used.
        GameObject control = Engine.Live().FirstOrDefault(g => g.name == name && g.activeInHierarchy && wired.ContainsKey(g)
            && g.transform.position.x >= 0 && g.transform.position.x <= Screen.width
            && g.transform.position.y >= 0 && g.transform.position.y <= Screen.height);
        if (control == null)
        {
            output.WriteLine("no control on the screen: " + name);
            return;
        }
        MonoBehaviour target = wired[control];
        // The method is the text after the first dot: 'SoundManager.SetMusicVolume' calls
        // SetMusicVolume on the wired script. A name without a dot is used whole.
        MethodInfo handler = target.GetType().GetMethod(name.Substring(name.IndexOf('.') + 1));
        object[] args = new object[0];
        // A one-parameter handler is treated as a slider, so the Slider's value is set before the
        // handler receives the same number.
        if (handler.GetParameters().Length == 1)
        {
            control.GetComponent<Slider>().value = Num(arg);
            args = new object[] { Num(arg) };
        }
        Engine.Press();
        try
        {
            handler.Invoke(target, args);
        }
        catch (TargetInvocationException e)
        {
            // Reflection wraps whatever the handler throws, so the inner exception is reported and
            // the run continues.
            Engine.Report(e.InnerException);
        }
    }

    static void Tap(string name, TextWriter output)
    {
        // 'Node_3#2' taps the second active object named Node_3, and a name without # taps the
        // first. Unlike with Click, the object does not need to be wired or on screen.
        string[] parts = name.Split('#');
        int k = parts.Length > 1 ? int.Parse(parts[1]) : 1;
        GameObject target = Engine.Live().Where(g => g.name == parts[0] && g.activeInHierarchy).Skip(k - 1).FirstOrDefault();
        if (target == null)
            output.WriteLine("nothing to tap: " + name);
        else
            Engine.Tap(target);
    }

    static void Show(string name, TextWriter output)
    {
        output.WriteLine("Scene: " + Engine.SceneName);
        // With no name, printing starts at every root object. With a name, it starts at the first
        // active object of that name, printed as a root.
        IEnumerable<GameObject> roots = name == null
            ? Engine.Live().Where(g => g.transform.parent is null)
            : Engine.Live().Where(g => g.name == name && g.activeInHierarchy).Take(1);
        foreach (GameObject g in roots.ToList())
            Print(g, 0, output);
    }

    static void Print(GameObject g, int depth, TextWriter output)
    {
        // An inactive object is skipped along with its whole subtree.
        if (!g.activeInHierarchy)
            return;
        var line = new List<string> { new string(' ', depth * 2) + g.name };
        if (g.GetComponent<Text>() is Text text && text.enabled)
            line.Add("\"" + text.text.Replace("\n", "\\n") + "\"" + (text.color.a < 1 ? " alpha=" + F(text.color.a) : ""));
        if (g.GetComponent<Image>() is Image image && image.enabled)
            line.Add("sprite=" + (image.sprite?.name ?? "none"));
        if (g.GetComponent<RawImage>() is RawImage raw && raw.enabled)
            line.Add("texture=" + (raw.texture?.name ?? "none") + " alpha=" + F(raw.color.a));
        if (g.GetComponent<Slider>() is Slider slider)
            line.Add("slider=" + F(slider.value));
        if (g.GetComponent<Camera>() is Camera camera)
            line.Add("fieldOfView=" + F(camera.fieldOfView));
        if (g.GetComponent<AudioSource>() is AudioSource audio && audio.isPlaying)
            line.Add("playing=" + audio.clip.name + " volume=" + F(audio.volume));
        line.Add("at " + g.transform.position);
        output.WriteLine(string.Join("  ", line));
        foreach (Transform child in g.transform)
            Print(child.gameObject, depth + 1, output);
    }

    /// <summary>
    /// Up to two decimals with no trailing zeros: 0.5 prints 0.5, 1 prints 1, 0.333 prints 0.33.
    /// </summary>
    static string F(float f) => f.ToString("0.##", CultureInfo.InvariantCulture);
}
