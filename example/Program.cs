// The example does the engine's part: it loads the splash scene, runs frames, and passes the
// visitor's taps, one a line of standard input, to the scene's buttons and events.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    const string Usage = "usage: Example --server HOST:PORT --data DIR [--user U] [--password P]"
        + " [--mail-user U] [--mail-password P] [--smtp HOST] [--smtp-port N] [--receiver ADDRESS]";

    public static int Main(string[] args)
    {
        var options = new AppScene.Options();
        string data = null;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            string v = args[i + 1];
            switch (args[i])
            {
                case "--server": options.Server = v; break;
                case "--data": data = v; break;
                case "--user": options.User = v; break;
                case "--password": options.Password = v; break;
                case "--mail-user": options.MailUser = v; break;
                case "--mail-password": options.MailPassword = v; break;
                case "--smtp": options.Smtp = v; break;
                case "--smtp-port": options.SmtpPort = int.Parse(v); break;
                case "--receiver": options.Receiver = v; break;
                default: Console.Error.WriteLine(Usage); return 2;
            }
        }
        if (options.Server == null || data == null)
        {
            Console.Error.WriteLine(Usage);
            return 2;
        }
        Start(options, data);
        Console.WriteLine(Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0) continue;
            Console.WriteLine("> " + line);
            Tap(line);
            Console.WriteLine(Screen());
        }
        Host.Quit();
        return 0;
    }

    /// <summary>Registers the scenes, loads the splash scene and runs until the start has settled.</summary>
    public static void Start(AppScene.Options options, string dataFolder)
    {
        Host.Reset();
        Host.PersistentDataPath = dataFolder;
        AppScene.Register(options);
        Host.LoadScene(0);
        Settle();
    }

    /// <summary>Runs frames until no download is pending and a simulated second has passed.</summary>
    public static void Settle()
    {
        float end = Host.time + 1f;
        int quiet = 0;
        while (Host.time < end || quiet < 2)
        {
            // The network here is far slower than a frame: a download may take its frames.
            Host.WaitForDownloads(TimeSpan.FromSeconds(10));
            Host.RunFrame();
            quiet = Host.DownloadsPending ? 0 : quiet + 1;
        }
    }

    /// <summary>
    /// One tap: "[path] Method [argument]", "click PATH" (a button), "set PATH VALUE", "touch X Y",
    /// "release" or "wait SECONDS";
    /// then frames run until the screen has settled. As in the engine, an exception from a tap is
    /// logged and the app goes on.
    /// </summary>
    public static void Tap(string line)
    {
        try { Do(Words(line)); }
        catch (Exception e) { Debug.LogError(e is TargetInvocationException t ? t.InnerException : e); }
        Settle();
    }

    static void Do(string[] w)
    {
        switch (w[0])
        {
            case "set":
                GameObject target = Find(w[1]);
                if (target.GetComponent<Slider>() is Slider slider) slider.value = float.Parse(w[2]);
                else target.GetComponent<Text>().text = w[2];
                break;
            case "click":
                Button button = Find(w[1]).GetComponent<Button>();
                if (button.interactable) button.onClick.Invoke();
                break;
            case "touch": Host.Touch(new Vector2(float.Parse(w[1]), float.Parse(w[2]))); break;
            case "release": Host.Release(); break;
            case "wait": Host.RunFor(float.Parse(w[1])); break;
            default:
                GameObject at = w.Length > 1 ? Find(w[0]) : null;
                if (at != null && Targets(at).Any(c => Method(c, w[1], w.Length - 2) != null))
                    Call(at, w[1], w.Skip(2).ToArray());
                else
                    Call(UnityEngine.Object.FindObjectOfType<UIEventHandler>().gameObject, w[0], w.Skip(1).ToArray());
                break;
        }
    }

    static void Call(GameObject target, string name, string[] args)
    {
        foreach (object c in Targets(target))
        {
            MethodInfo m = Method(c, name, args.Length);
            if (m == null) continue;
            // A pointer event is the event system's own: it is made here, not typed.
            int next = 0;
            m.Invoke(c, m.GetParameters().Select(p => p.ParameterType == typeof(PointerEventData) ? new PointerEventData() : Argument(p.ParameterType, args[next++])).ToArray());
            return;
        }
        Console.WriteLine("no method " + name + " on " + target.name);
    }

    /// <summary>The object itself (a button may call SetActive on it) and its components.</summary>
    static IEnumerable<object> Targets(GameObject target) => Host.Components(target).Prepend<object>(target);

    static MethodInfo Method(object c, string name, int count) =>
        c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
            .FirstOrDefault(m => m.Name == name && m.GetParameters().Count(p => p.ParameterType != typeof(PointerEventData)) == count);

    static object Argument(Type type, string value)
    {
        if (type == typeof(byte[])) return System.IO.File.ReadAllBytes(value);
        if (type == typeof(GameObject)) return Find(value);
        if (type == typeof(Transform)) return Find(value).transform;
        if (typeof(Component).IsAssignableFrom(type))
            return Host.Components(Find(value)).First(c => type.IsInstanceOfType(c));
        return Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The object at a path of names from a scene root, active or not; NAME#N is the Nth child of that
    /// name, such as the fifth of the search buttons, which all have one name.
    /// </summary>
    public static GameObject Find(string path)
    {
        string[] parts = path.Split('/');
        Transform t = Host.Roots.FirstOrDefault(r => r.name == parts[0])?.transform;
        foreach (string part in parts.Skip(1))
        {
            if (t == null) return null;
            string[] nth = part.Split('#');
            t = nth.Length == 1 ? t.Find(part)
                : Enumerable.Range(0, t.childCount).Select(t.GetChild).Where(c => c.name == nth[0]).ElementAtOrDefault(int.Parse(nth[1]) - 1);
        }
        return t?.gameObject;
    }

    static string[] Words(string line)
    {
        var words = new List<string>();
        var word = new StringBuilder();
        bool quoted = false;
        foreach (char ch in line.Trim() + " ")
        {
            if (ch == '"') quoted = !quoted;
            else if (ch == ' ' && !quoted)
            {
                if (word.Length > 0) words.Add(word.ToString());
                word.Clear();
            }
            else word.Append(ch);
        }
        return words.ToArray();
    }

    /// <summary>The active windows, with each active Text's text and each active Image's sprite.</summary>
    public static string Screen()
    {
        var screen = new StringBuilder();
        foreach (GameObject root in Host.Roots.Where(r => r.activeInHierarchy && r.name != "Manager"))
        {
            screen.AppendLine("[" + root.name + "]");
            Describe(root.transform, "", screen);
        }
        return screen.ToString();
    }

    static void Describe(Transform t, string path, StringBuilder screen)
    {
        if (t.GetComponent<Text>() is Text text) screen.AppendLine("  " + path + ": \"" + text.text.Replace("\n", "\\n") + "\"");
        if (t.GetComponent<Image>() is Image image)
            screen.AppendLine("  " + path + ": " + (image.sprite == null ? "no image"
                : "image " + image.sprite.rect.width + "x" + image.sprite.rect.height + (image.sprite.name == null ? "" : " " + image.sprite.name)));
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            if (child.gameObject.activeSelf) Describe(child, path.Length == 0 ? child.name : path + "/" + child.name, screen);
        }
    }
}
