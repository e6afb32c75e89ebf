// The host program: it does Unity's part and no more. It sets the stand-ins' settings, builds the scenes
// (Scenes.cs), loads Initial, runs frames and takes typed commands on standard input (see README.md).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Host
{
    /// <summary>
    /// Set only by the urlOpened handler and cleared by Frame, so the pause happens between frames
    /// and not inside the call that opened the link.
    /// </summary>
    private static bool _leftApp;

    /// <summary>Sets the settings that are not given, hooks the engine stand-in up, and loads Initial.</summary>
    public static void Start(int serverPort)
    {
        // Code that formats or parses numbers and dates without naming a culture then behaves the
        // same on every machine; for example "0.5" never reads as 5 on a comma-decimal locale.
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        string server = "http://127.0.0.1:" + serverPort + "/";
        // A map already set in the environment is kept as it is. Otherwise each of the five hosts
        // is paired with the local server on serverPort as "host=server", and the pairs are joined
        // with ';'.
        if (Environment.GetEnvironmentVariable("UNITY_URL_MAP") == null)
            Environment.SetEnvironmentVariable("UNITY_URL_MAP", string.Join(";", new[] { "https://api.example/", "https://accounts.studio.example/",
                "https://analytics-api.studio.example/", "https://platform.studio.example/", "https://static.example/" }.Select(h => h + "=" + server)));
        // This must be set before the first LoadScene so that Initial's root objects get built.
        SceneManager.sceneBuilder = Scenes.Build;
        Application.urlOpened += url => _leftApp = true;
        SceneManager.LoadScene("Initial");
        // One frame runs before any command is read, so Initial's objects have started by then.
        Frame();
    }

    /// <summary>One frame; an opened link leaves the app and comes back, as on the device.</summary>
    public static void Frame()
    {
        EngineLoop.Frame();
        // After a frame that opened a link, one paused frame runs and then play resumes.
        // Components see a pause followed by a resume, as when the app goes to the background and
        // comes back.
        if (!_leftApp) return;
        _leftApp = false;
        EngineLoop.SetPaused(true);
        EngineLoop.Frame();
        EngineLoop.SetPaused(false);
    }

    public static void Wait(float seconds)
    {
        // Unscaled time is used, so timeScale does not stretch the wait. A wait of zero or less
        // runs no frame.
        float end = Time.unscaledTime + seconds;
        while (Time.unscaledTime < end) Frame();
    }

    /// <summary>Runs one typed command; returns false on quit.</summary>
    public static bool Command(string line)
    {
        // The line splits only at the first space, so "set X.Label hello world" keeps "hello
        // world" as one value.
        string[] words = line.Trim().Split(new[] { ' ' }, 2);
        string rest = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            // A blank line does nothing and runs no frame.
            case "": break;
            case "wait": Wait(float.Parse(rest, CultureInfo.InvariantCulture)); break;
            // The tap lands at mid-width, at 85% of the height for "top" and half the height
            // otherwise. With a height of 1000, that is y 850 or 500.
            case "tap": Input.Press(new Vector3(Screen.width / 2f, Screen.height * (rest == "top" ? 0.85f : 0.5f), 0f)); Frame(); break;
            // The name must match a KeyCode member exactly; otherwise Enum.Parse throws, and Main
            // reports the failure.
            case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest)); Frame(); break;
            case "call": Call(rest); break;
            case "set": Set(rest); break;
            case "show": Show(); break;
            case "scene": PrintScene(); break;
            case "add": EngineLoop.AddToScene(FindType(rest)); Frame(); break;
            // Returning false ends Main's read loop, and Main then returns 0.
            case "quit": EngineLoop.Quit(); return false;
            default: Console.WriteLine("unknown command: " + words[0]); break;
        }
        return true;
    }

    public static int Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
        // When the app asks to quit itself, the engine shuts down first and the process then exits
        // with code 0.
        Application.quitHandler = () => { EngineLoop.Quit(); Environment.Exit(0); };
        Start(port);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Each command is echoed so the output that follows can be matched to it.
            Console.WriteLine("> " + line);
            // A failing command is reported and reading goes on. A method run through reflection
            // wraps its exception, so the inner message is printed when there is one.
            try { if (!Command(line)) break; }
            catch (Exception e) { Console.WriteLine("command failed: " + (e.InnerException ?? e).Message); }
        }
        return 0;
    }

    // ---- commands ----

    public static Type FindType(string name)
    {
        // Both short and full names match. If two types share a short name, the first one found
        // wins.
        return new[] { typeof(UILabel).Assembly, typeof(GameObject).Assembly }.SelectMany(a => a.GetTypes())
            .FirstOrDefault(t => t.Name == name || t.FullName == name) ?? throw new ArgumentException("no type " + name);
    }

    /// <summary>"Type[i]" → the i-th live component of that type.</summary>
    public static Component Find(string spec)
    {
        // For example, "ShopItem[2]" gives type ShopItem and index 2; without a bracket, the index
        // is 0.
        int open = spec.IndexOf('[');
        Type type = FindType(open < 0 ? spec : spec.Substring(0, open));
        int index = open < 0 ? 0 : int.Parse(spec.Substring(open + 1, spec.IndexOf(']') - open - 1));
        var all = EngineLoop.Live(type);
        if (index >= all.Length) throw new ArgumentException("no " + spec + " (" + all.Length + " live)");
        return all[index];
    }

    private static string Target(string spec, out Component component)
    {
        int close = spec.IndexOf(']');
        // The search for the dot starts after any ']'. "ShopViewer[1].Refresh" gives component
        // ShopViewer[1] and returns "Refresh".
        int dot = spec.IndexOf('.', close < 0 ? 0 : close);
        component = Find(spec.Substring(0, dot));
        return spec.Substring(dot + 1);
    }

    private static object Convert(string text, Type type)
    {
        // The order of these checks matters: strings pass unchanged, enums parse by name, text
        // starting with '[' is read as JSON (for example "[1,2]" for a List<int>), a Texture2D
        // loads from the file path given, and anything else converts with the invariant culture.
        if (type == typeof(string)) return text;
        if (type.IsEnum) return Enum.Parse(type, text);
        if (text.StartsWith("[")) return Newtonsoft.Json.JsonConvert.DeserializeObject(text, type);
        if (type == typeof(Texture2D)) { var tex = new Texture2D(2, 2); tex.LoadImage(System.IO.File.ReadAllBytes(text)); return tex; }
        return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    private static void Call(string rest)
    {
        string[] parts = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        // The type name is the text before the first '[' or '.'.
        Type type = FindType(parts[0].Split('[', '.')[0]);
        Component target = null;
        // A static class (an SDK example) is called without an instance.
        string method = type.IsAbstract && type.IsSealed ? parts[0].Substring(parts[0].IndexOf('.') + 1) : Target(parts[0], out target);
        string[] args = parts.Skip(1).ToArray();
        // The search runs on the target's runtime type. The first method with a matching name and
        // argument count is taken, so overloads with the same count cannot be told apart.
        MethodInfo m = (target?.GetType() ?? type).GetMethods(BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .First(x => x.Name == method && x.GetParameters().Length == args.Length);
        object result = m.Invoke(target, m.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray());
        // An IEnumerator result is started as a coroutine on the target, as Unity runs such
        // methods. Any other non-void result is printed.
        if (result is System.Collections.IEnumerator routine) ((MonoBehaviour)target).StartCoroutine(routine);
        else if (m.ReturnType != typeof(void)) Console.WriteLine(result);
        Frame();
    }

    private static void Set(string rest)
    {
        string[] parts = rest.Split(new[] { ' ' }, 2);
        // The path after the component is walked member by member. Each step tries a field first,
        // then a property; inner members are read, and only the last one is set. A missing value
        // sets the empty string.
        string[] path = Target(parts[0], out Component target).Split('.');
        object owner = target;
        for (int i = 0; i < path.Length; i++)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            FieldInfo f = owner.GetType().GetField(path[i], flags);
            PropertyInfo p = f == null ? owner.GetType().GetProperty(path[i], flags) : null;
            if (i < path.Length - 1) { owner = f != null ? f.GetValue(owner) : p.GetValue(owner); continue; }
            string value = parts.Length > 1 ? parts[1] : "";
            if (f != null) f.SetValue(owner, Convert(value, f.FieldType)); else p.SetValue(owner, Convert(value, p.PropertyType));
        }
        Frame();
    }

    private static void Show()
    {
        // Only active labels with text are printed: UILabel first, then UI.Text, in live order.
        foreach (UILabel label in EngineLoop.Live(typeof(UILabel)).Cast<UILabel>())
            if (label.gameObject.activeInHierarchy && !string.IsNullOrEmpty(label.text)) Console.WriteLine(label.name + ": " + label.text);
        foreach (UnityEngine.UI.Text text in EngineLoop.Live(typeof(UnityEngine.UI.Text)).Cast<UnityEngine.UI.Text>())
            if (text.gameObject.activeInHierarchy && !string.IsNullOrEmpty(text.text)) Console.WriteLine(text.name + ": " + text.text);
    }

    private static void PrintScene()
    {
        Console.WriteLine("scene " + SceneManager.GetActiveScene().name);
        // Only objects without a parent are listed, and inactive ones are marked.
        foreach (Component c in EngineLoop.Live(typeof(MonoBehaviour)))
            if (c.transform.parent == null) Console.WriteLine((c.gameObject.activeSelf ? "  " : "  (inactive) ") + c.name + ": " + c.GetType().Name);
    }
}
