/*
 * Runs the game scripts without the Unity player. Start resets the Engine, points it at the
 * resources folder and at the Scenes builder and tables, loads a scene and runs commandSeconds
 * once. Each Run parses one command line, acts on the live scene through reflection and returns
 * the lines logged since it began. For click, set, tap, key and failed commands it first runs
 * another commandSeconds of frames. Run writes through the Engine.log that Start installs, so
 * Start has to be called first. find, all and show reach only active objects, so anything under a
 * hidden object cannot be clicked, set or shown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

// The host: does the part of Unity's player. It builds a scene, runs simulated frames
// and passes the player's clicks, taps, keys and typed values in.
public static class Host
{
    // simulated seconds run after each command
    public const float commandSeconds = 0.5f;

    /// <summary>
    /// Where each logged line is echoed as well as collected; when Start gets no output it is null
    /// and lines are only collected.
    /// </summary>
    static Action<string> echo;
    /// <summary>
    /// Lines logged since the current Run began; Run clears it first and hands back copies, so
    /// callers never hold the live list.
    /// </summary>
    static readonly List<string> lines = new List<string>();

    /// <summary>
    /// The console loop in Program stops reading commands once this turns true, whether a script or
    /// the quit command set it.
    /// </summary>
    public static bool quit => Engine.quitRequested;

    // starts the named scene as pressing Play on it would
    public static void Start(string scene, Action<string> output = null)
    {
        echo = output;
        Engine.Reset();
        Engine.resourcesPath = findResources();
        // Each logged line goes both into lines, for Run to return, and to echo, so the console
        // sees it as it happens.
        Engine.log = line => { lines.Add(line); echo?.Invoke(line); };
        // Hands the Engine the Scenes builder and its prefab, count and value tables.
        Engine.sceneBuilder = Scenes.Build;
        Engine.prefabs = Scenes.prefabs;
        Engine.counts = Scenes.counts;
        Engine.values = Scenes.values;
        Engine.Boot();
        Engine.LoadScene(scene);
        // Runs commandSeconds once before any command is read, as Run does after most commands.
        Engine.Run(commandSeconds);
    }

    // runs one command; returns the lines the scripts logged meanwhile
    public static List<string> Run(string command)
    {
        lines.Clear();
        // Splits into at most three words, so "set UIX.field hello world" gives "set", "UIX.field"
        // and "hello world".
        string[] words = command.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        // A blank line does nothing, not even run frames.
        if (words.Length == 0) return new List<string>();
        try
        {
            // A missing second word makes words[1] throw, and the catch below turns that into an
            // [error] line.
            switch (words[0])
            {
                case "click": click(words[1], words.Length > 2 ? words[2] : null); break;
                case "set": set(words[1], words.Length > 2 ? words[2] : string.Empty); break;
                case "tap": Engine.Tap(); break;
                // The key name must match a KeyCode member exactly, because Enum.Parse is
                // case-sensitive here.
                case "key": Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1])); break;
                // wait runs only the given seconds and skips the usual commandSeconds; the number
                // uses a dot for decimals, as in "wait 2.5".
                case "wait": Engine.Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture)); return new List<string>(lines);
                // show returns its tree as one logged line and runs no frames.
                case "show": Engine.log(show()); return new List<string>(lines);
                case "quit": Engine.quitRequested = true; return new List<string>(lines);
                default: Engine.log("unknown command: " + words[0]); return new List<string>(lines);
            }
        }
        catch (Exception e)
        {
            // Reflection wraps a script's exception in TargetInvocationException, so the inner
            // message is logged when there is one; the frames below still run.
            Engine.log("[error] " + (e.InnerException ?? e).Message);
        }
        // Gives what the command started time to play out before the lines are copied.
        Engine.Run(commandSeconds);
        return new List<string>(lines);
    }

    // the newest live component of that class name
    public static Component find(string typeName)
    {
        // Keeps the last match in walk order: roots in Roots order, each parent before its
        // children. Disabled Behaviours are skipped, and components that are not Behaviours always
        // count.
        return all().SelectMany(o => o.GetComponents<Component>())
            .LastOrDefault(c => c.GetType().Name == typeName && (!(c is Behaviour b) || b.enabled));
    }

    // every live, active object in the scene
    public static IEnumerable<GameObject> all()
    {
        // Inactive roots are dropped here and inactive children in walk, so nothing under a hidden
        // object is reached.
        return Engine.Roots().Where(o => o != null && o.activeSelf).SelectMany(walk);
    }

    /// <summary>
    /// Depth-first with the parent first; it yields lazily, so the tree is read only as the caller
    /// enumerates.
    /// </summary>
    static IEnumerable<GameObject> walk(GameObject go)
    {
        yield return go;
        foreach (Transform child in go.transform)
        {
            if (child.gameObject.activeSelf)
            {
                foreach (GameObject o in walk(child.gameObject)) yield return o;
            }
        }
    }

    // presses the button wired to Class.method
    static void click(string target, string arg)
    {
        // The target is "Class.method", and a target without a dot throws on parts[1].
        string[] parts = target.Split('.');
        Component c = find(parts[0]) ?? throw new Exception("no live " + parts[0]);
        // Takes the first method of that name whose parameters fit: with no argument, all of its
        // parameters must be optional; with one, it must take at least one parameter and require
        // at most one.
        MethodInfo m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .FirstOrDefault(x => x.Name == parts[1] && x.GetParameters().Count(p => !p.IsOptional) <= (arg == null ? 0 : 1) && x.GetParameters().Length >= (arg == null ? 0 : 1))
            ?? throw new Exception("no method " + target);
        // The argument fills the first parameter and the others take their defaults; "click
        // UIPlayer.move 2" calls move(2).
        object[] args = m.GetParameters().Select((p, i) => i == 0 && arg != null ? convert(arg, p.ParameterType) : p.DefaultValue).ToArray();
        object result = m.Invoke(c, args);
        // A method that returns IEnumerator is started as a coroutine on that component.
        if (result is System.Collections.IEnumerator routine) ((MonoBehaviour)c).StartCoroutine(routine);
    }

    static object convert(string arg, System.Type type)
    {
        // A GameObject argument is the name of a live object; when several share the name, the
        // last one in walk order is used.
        if (type == typeof(GameObject)) return all().LastOrDefault(o => o.name == arg) ?? throw new Exception("no live object " + arg);
        // A component argument names the object that carries it and is looked up by type name on
        // that object.
        if (typeof(Component).IsAssignableFrom(type)) return ((GameObject)convert(arg, typeof(GameObject))).GetComponent(type.Name);
        // Class parameters other than string are read as JSON.
        if (type.IsClass && type != typeof(string)) return Newtonsoft.Json.JsonConvert.DeserializeObject(arg, type);
        // Strings and other value types go through Convert.ChangeType with the invariant culture.
        return Convert.ChangeType(arg, type, System.Globalization.CultureInfo.InvariantCulture);
    }

    // types into the field's input field, moves its slider, sets its toggle or text
    static void set(string target, string value)
    {
        string[] parts = target.Split('.');
        Component c = find(parts[0]) ?? throw new Exception("no live " + parts[0]);
        // The field may be private; it must hold a Component or a GameObject, and the control is
        // looked for on that object.
        FieldInfo f = c.GetType().GetField(parts[1], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            ?? throw new Exception("no field " + target);
        object v = f.GetValue(c);
        GameObject go = v is Component comp ? comp.gameObject : (GameObject)v;
        // Checked on that object only, in this order: InputField, Slider, Toggle, Text. A slider
        // takes "0.5" with a dot, and a toggle takes "true" or "false".
        if (go.GetComponent<InputField>() is InputField input) input.text = value;
        else if (go.GetComponent<Slider>() is Slider slider) slider.value = float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
        else if (go.GetComponent<Toggle>() is Toggle toggle) toggle.isOn = bool.Parse(value);
        else if (go.GetComponent<Text>() is Text text) text.text = value;
        else throw new Exception(target + " takes no input");
    }

    // the live objects that carry a script or show something, with what they show
    public static string show()
    {
        StringBuilder sb = new StringBuilder();
        foreach (GameObject root in Engine.Roots().Where(o => o != null && o.activeSelf)) show(root, 0, sb);
        // TrimEnd drops the last newline, so an empty scene gives an empty string.
        return sb.ToString().TrimEnd();
    }

    /// <summary>
    /// The children are built into their own buffer first, so an object is printed only when it or
    /// something below it shows something. The return value tells the parent whether anything was
    /// written.
    /// </summary>
    static bool show(GameObject go, int depth, StringBuilder sb)
    {
        StringBuilder inner = new StringBuilder();
        bool any = false;
        foreach (Transform child in go.transform)
        {
            if (child.gameObject.activeSelf) any |= show(child.gameObject, depth + 1, inner);
        }
        string shown = shows(go);
        if (!any && shown == null) return false;
        // Two spaces per level, then the name and what shows gives, then the children that were
        // already built.
        sb.Append(new string(' ', depth * 2)).Append(go.name).Append(shown ?? "").Append('\n').Append(inner);
        return true;
    }

    static string shows(GameObject go)
    {
        var parts = new List<string>();
        foreach (Component c in go.GetComponents<Component>())
        {
            // Text is quoted with its line breaks shown as " / " and skipped when empty; input
            // fields appear in brackets, sliders in angle brackets and toggles as (on) or (off).
            if (c is Text t && !string.IsNullOrEmpty(t.text)) parts.Add("\"" + t.text.Replace("\n", " / ") + "\"");
            else if (c is InputField i) parts.Add("[" + i.text + "]");
            else if (c is Slider s) parts.Add("<" + s.value + ">");
            else if (c is Toggle g) parts.Add(g.isOn ? "(on)" : "(off)");
            else if (c is MonoBehaviour && c.GetType().Assembly != typeof(Text).Assembly) parts.Add(c.GetType().Name);
        }
        // Null when nothing shows, so show can leave the object out.
        return parts.Count == 0 ? null : " " + string.Join(" ", parts);
    }

    static string findResources()
    {
        // Climbs from the program's folder toward the root and takes the first
        // src/Assets/Resources it finds.
        for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
        {
            string path = Path.Combine(d.FullName, "src", "Assets", "Resources");
            if (Directory.Exists(path)) return path;
        }
        // If none is found, the path is relative to the working directory.
        return Path.Combine("src", "Assets", "Resources");
    }
}
