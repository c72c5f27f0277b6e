// The start: does the engine's part for the game's scripts. It registers the scene table, loads the first scene, runs
// the frame loop and reads typed commands from standard input, one a line (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GameServer;

public static class Program
{
    /// <summary>
    /// Main ignores its arguments and always returns 0; Host.Stop runs whether the loop ends on end
    /// of input or on a quit line.
    /// </summary>
    public static int Main(string[] args)
    {
        Host.Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // The line is trimmed before the test, so " quit " also ends the loop, and the quit
            // line itself never reaches Run.
            if (line.Trim() == "quit") break;
            // Run turns a failing command into an "error:" line instead of throwing, so one bad
            // line does not end the session.
            Console.WriteLine(Host.Run(line));
        }
        Host.Stop();
        return 0;
    }
}

/// <summary>The engine's part: the scene table, the frame loop and the typed commands.</summary>
public static class Host
{
    public const string FirstScene = "Boot";
    /// <summary>
    /// Null when HTTP_PROXY was already set at Start, and again after Stop.
    /// </summary>
    public static RunningServer Server { get; private set; }

    /// <summary>Starts the game-server stand-in (unless HTTP_PROXY already points at one), registers the scenes and
    /// loads the first scene.</summary>
    public static void Start()
    {
        // An unset variable and an empty one are treated alike, and both start a server.
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("HTTP_PROXY")))
        {
            Server = GameServerHost.Start(0);
            // The variable is process-wide, and Stop disposes the server without clearing it.
            Environment.SetEnvironmentVariable("HTTP_PROXY", Server.Url);
        }
        SceneTable.Register();
        SceneManager.LoadNow(FirstScene);
        // The first scene gets about one second of frames before the first typed command is read.
        Wait(1f);
    }

    /// <summary>
    /// A second call does nothing more, because Server is already null.
    /// </summary>
    public static void Stop() { Server?.Dispose(); Server = null; }

    /// <summary>
    /// Each frame runs the scenes first and then Input.EndFrame; a count of zero or less runs no
    /// frame.
    /// </summary>
    public static void Frames(int n)
    {
        for (int i = 0; i < n; i++) { Scenes.Frame(); Input.EndFrame(); }
    }

    /// <summary>
    /// The frame count is seconds over the step, rounded up, with at least one; with a step of
    /// 0.02, Wait(1) runs 50 frames, and Wait(0) or a negative wait runs 1.
    /// </summary>
    public static void Wait(float seconds) { Frames(Math.Max(1, (int)Math.Ceiling(seconds / UnityEngine.Time.Step))); }

    /// <summary>Runs one command and returns what it did.</summary>
    public static string Run(string line)
    {
        // Runs of spaces count as one separator; a command given too few words indexes past the
        // array, and that exception is reported through the general catch.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        try
        {
            string result;
            // Every case that breaks out runs one frame before answering, so handlers and
            // coroutines a command started get a frame to act; wait, show and unknown commands
            // return without that frame.
            switch (words[0])
            {
                case "load": SceneManager.LoadNow(words[1]); result = "loaded " + words[1]; break;
                case "click": result = Click(Find(words[1])); break;
                case "press": result = Press(Find(words[1]), true); break;
                case "release": result = Press(Find(words[1]), false); break;
                case "call": result = Call(Find(words[1]), words[2], words[3], words.Skip(4).ToArray()); break;
                case "type": result = Type(Find(words[1]), string.Join(" ", words.Skip(2))); break;
                case "key": UnityEngine.Input.KeysUp.Add((KeyCode)Enum.Parse(typeof(KeyCode), words[1])); result = "key " + words[1]; break;
                // Only the x axis is set, and y and z become 0; the invariant culture makes "0.5"
                // parse the same under any locale.
                case "tilt": UnityEngine.Input.acceleration = new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), 0f, 0f); result = "tilt " + words[1]; break;
                case "location": Input.location.lastData = new LocationInfo { latitude = float.Parse(words[1], CultureInfo.InvariantCulture), longitude = float.Parse(words[2], CultureInfo.InvariantCulture) }; result = "location " + words[1] + " " + words[2]; break;
                case "wait": Wait(float.Parse(words[1], CultureInfo.InvariantCulture)); return "waited " + words[1] + " s";
                // With no path, show describes every root object.
                case "show": return Show(words.Length > 1 ? Find(words[1]) : null);
                default: return "unknown command: " + words[0];
            }
            Frames(1);
            return result;
        }
        catch (TargetInvocationException e) { return "error: " + e.InnerException; }
        catch (Exception e) { return "error: " + e.Message; }
    }

    /// <summary>An object by its path of names, as GameObject.Find takes it; inactive objects are found too. A last
    /// name ending in @N picks the N-th (from 0) of the objects of that name, as list cells share one name.</summary>
    public static GameObject Find(string path)
    {
        // "List/Cell@2" yields pick 2 and path "List/Cell"; an @ before the last slash stays part
        // of a name, and a non-numeric N makes int.Parse throw.
        int pick = 0, at = path.LastIndexOf('@');
        if (at > path.LastIndexOf('/')) { pick = int.Parse(path.Substring(at + 1)); path = path.Substring(0, at); }
        // Leading and trailing slashes are ignored, and the match runs from the object up its
        // parents without having to reach a root, so "Panel/Button" matches a Button under any
        // Panel.
        string[] parts = path.Trim('/').Split('/');
        var found = Scenes.All().Where(g =>
        {
            if (g.name != parts[parts.Length - 1]) return false;
            Transform t = g.transform.parent;
            for (int i = parts.Length - 2; i >= 0; i--, t = t.parent) if (t == null || t.name != parts[i]) return false;
            return true;
        }).OrderByDescending(g => g.activeInHierarchy).Skip(pick).FirstOrDefault();
        // Reached both when nothing matches and when N is past the last match.
        if (found == null) throw new ArgumentException("no object " + path);
        return found;
    }

    static string Click(GameObject g)
    {
        var data = new PointerEventData(EventSystem.current) { position = g.transform.position };
        // Down, up and click go in that order, only to handlers on this object itself and not to
        // its parents.
        foreach (var h in g.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
        foreach (var h in g.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data);
        var clicks = g.GetComponents<IPointerClickHandler>();
        foreach (var h in clicks) h.OnPointerClick(data);
        // The down and up handlers have still run when the note about a missing click handler
        // appears.
        return "clicked " + g.name + (clicks.Length == 0 ? " (no click handler)" : "");
    }

    /// <summary>A pointer held down on the object (pointer-down handlers and OnMouseDown), or let go of it.</summary>
    static string Press(GameObject g, bool down)
    {
        var data = new PointerEventData(EventSystem.current) { position = g.transform.position };
        if (down) foreach (var h in g.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
        else foreach (var h in g.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data);
        g.SendMessage(down ? "OnMouseDown" : "OnMouseUp");
        return (down ? "pressed " : "released ") + g.name;
    }

    static string Call(GameObject g, string componentName, string methodName, string[] args)
    {
        // Components are matched by short type name, and the first match wins.
        Component c = g.GetComponents<Component>().FirstOrDefault(x => x.GetType().Name == componentName)
                      ?? throw new ArgumentException(g.name + " has no " + componentName);
        // The first public instance method, inherited ones included, with that name and argument
        // count is used; overloads with the same count are not told apart.
        MethodInfo m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                           .FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == args.Length)
                       ?? throw new ArgumentException(componentName + " has no public " + methodName + " with " + args.Length + " arguments");
        object[] values = m.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
        object result = m.Invoke(c, values);
        // A returned enumerator is run as a coroutine on the component, and Run's following frame
        // advances it.
        if (result is System.Collections.IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
        // Void methods give null, so only a real return value is shown.
        return "called " + componentName + "." + methodName + (result == null || result is System.Collections.IEnumerator ? "" : " → " + result);
    }

    /// <summary>
    /// Types are tried in order: string, an object path, a component on the object at a path (which
    /// may come back null), an enum name, then ChangeType with the invariant culture, so "1.5"
    /// becomes a float 1.5.
    /// </summary>
    static object Convert(string arg, System.Type type)
    {
        if (type == typeof(string)) return arg;
        if (type == typeof(GameObject)) return Find(arg);
        if (typeof(Component).IsAssignableFrom(type)) return Find(arg).GetComponent(type);
        if (type.IsEnum) return Enum.Parse(type, arg);
        return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
    }

    static string Type(GameObject g, string text)
    {
        var input = g.GetComponent<InputField>();
        // The whole text is replaced; Run rejoins the words with single spaces, so runs of spaces
        // in the typed text collapse to one.
        if (input != null) { input.text = text; return "typed into " + g.name; }
        throw new ArgumentException(g.name + " has no input field");
    }

    /// <summary>The active hierarchy with each text, image and toggle state.</summary>
    public static string Show(GameObject root)
    {
        var lines = new List<string> { "scene " + SceneManager.GetActiveScene().name };
        // Without a root, every object that has no parent is described in turn.
        var roots = root != null ? new[] { root.transform } : Scenes.All().Where(g => g.transform.parent == null).Select(g => g.transform).ToArray();
        foreach (var t in roots) Describe(t, 0, lines);
        return string.Join("\n", lines);
    }

    static void Describe(Transform t, int depth, List<string> lines)
    {
        // An object inactive in itself is left out together with all its children; a given root
        // that is inactive leaves only the scene line.
        if (!t.gameObject.activeSelf) return;
        string info = "";
        var text = t.GetComponent<Text>();
        if (text != null) info += " text=\"" + text.text + "\"";
        var tmp = t.GetComponent<TMPro.TMP_Text>();
        // An object with both a Text and a TMP_Text shows two text entries.
        if (tmp != null) info += " text=\"" + tmp.text + "\"";
        var input = t.GetComponent<InputField>();
        if (input != null) info += " input=\"" + input.text + "\"";
        var image = t.GetComponent<Image>();
        if (image != null && image.sprite != null) info += " image=" + image.sprite.name;
        if (t.GetComponent<Button>() != null) info += " [button]";
        if (t.tag != "Untagged") info += " #" + t.tag;
        // Each level of depth indents by two spaces.
        lines.Add(new string(' ', depth * 2) + t.name + info);
        foreach (Transform c in t) Describe(c, depth + 1, lines);
    }
}
