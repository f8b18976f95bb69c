// The start program: sets the data folder, starts the game server stand-in, loads the first scene and
// then plays the device's touch screen and back key from typed commands (see ../shared/DESIGN.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

public static class Program
{
    const float FrameTime = 1f / 30f;

    public static int Main(string[] args)
    {
        Application.persistentDataPath = args.Length > 0 ? Path.GetFullPath(args[0])
            : Path.Combine(Path.GetTempPath(), "game-data");
        // The game's own Resources and Scenes, beside this program's build (host/bin/<config>/<framework>).
        EngineLoop.ResourcesFolder = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../Lanlara/Resources"));
        // The server's clock runs with the frames, as the game's clock does, so `wait` moves both.
        long start = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        GameServer.Clock = () => start + (long)Time.realtimeSinceStartup;
        // One server for every device of this machine: its players outlive the program.
        using (GameServer server = GameServer.Start(EngineLoop.ResourcesFolder, Path.Combine(Path.GetTempPath(), "game-server", "players.json")))
        {
            Launch();
            string line;
            while (!EngineLoop.quitRequested && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0)
                    continue;
                Console.WriteLine("> " + line);
                if (!Run(line))
                    break;
            }
            Application.Quit();
        }
        return 0;
    }

    // What the device does at launch: the first scene, then frames until it settles.
    public static void Launch()
    {
        Application.LoadLevel(GameUtil.getSplashSceneName());
        Settle();
    }

    // One command, then frames until it settles; false for quit.
    public static bool Run(string line)
    {
        string[] parts = line.Split(new[] { ' ' }, 2);
        string arg = parts.Length > 1 ? parts[1].Trim() : "";
        switch (parts[0])
        {
            case "screen":
                foreach (string shown in Screen())
                    Console.WriteLine(shown);
                return true;
            case "click":
                GameObject target = Find(arg);
                if (target != null)
                    Click(target);
                break;
            case "type":
                int space = arg.LastIndexOf(' ');
                GameObject field = Find(space < 0 ? arg : arg.Substring(0, space));
                UIInput input = field != null ? field.GetComponent<UIInput>() : null;
                if (input != null)
                {
                    input.value = space < 0 ? "" : arg.Substring(space + 1);
                    field.SendMessage("OnSubmit", SendMessageOptions.DontRequireReceiver);
                }
                else if (field != null)
                    Console.WriteLine("! no input at " + arg);
                break;
            case "back":
                EngineLoop.PressKey(KeyCode.Escape);
                break;
            case "wait":
                float seconds;
                if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                    EngineLoop.RunFor(seconds, FrameTime);
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine("! commands: screen, click PATH, type PATH TEXT, back, wait SECONDS, quit");
                return true;
        }
        Settle();
        return true;
    }

    // Frames until no web request is pending and one more second of game time has passed.
    static void Settle()
    {
        float quiet = 0f;
        for (float total = 0f; quiet < 1f && total < 120f && !EngineLoop.quitRequested; total += FrameTime)
        {
            EngineLoop.Step(FrameTime);
            quiet = EngineLoop.HasPendingRequests ? 0f : quiet + FrameTime;
        }
    }

    // The scene's name, then each active label's text and each active clickable object's path (a toggle's
    // with its state), in tree order.
    public static List<string> Screen()
    {
        List<string> lines = new List<string> { "scene: " + Application.loadedLevelName };
        foreach (GameObject root in EngineLoop.RootObjects())
            Print(root.transform, Named(root.transform), lines);
        return lines;
    }

    static void Print(Transform t, string path, List<string> lines)
    {
        GameObject go = t.gameObject;
        if (!go.activeInHierarchy)
            return;
        UILabel label = go.GetComponent<UILabel>();
        if (label != null && label.enabled && label.text.Length > 0)
            lines.Add("  label: " + label.text.Replace("\n", " / "));
        if (Clickable(go))
            lines.Add("  click: " + path);
        UIToggle toggle = go.GetComponent<UIToggle>();
        if (toggle != null)
            lines.Add("  toggle: " + (toggle.value ? "on" : "off"));
        for (int i = 0; i < t.childCount; i++)
            Print(t.GetChild(i), path + "/" + Named(t.GetChild(i)), lines);
    }

    // An object's name, with its place among the active siblings of the same name where there are several: "cell[2]".
    static string Named(Transform t)
    {
        List<Transform> same = new List<Transform>();
        if (t.parent == null)
        {
            foreach (GameObject root in EngineLoop.RootObjects())
                if (root.name == t.name && root.activeInHierarchy)
                    same.Add(root.transform);
        }
        else
        {
            for (int i = 0; i < t.parent.childCount; i++)
                if (t.parent.GetChild(i).name == t.name && t.parent.GetChild(i).gameObject.activeInHierarchy)
                    same.Add(t.parent.GetChild(i));
        }
        return same.Count > 1 ? t.name + "[" + (same.IndexOf(t) + 1) + "]" : t.name;
    }

    // A tap on the object, as NGUI's camera sends it: a disabled one takes none.
    public static void Click(GameObject target)
    {
        if (Disabled(target))
            Console.WriteLine("! " + PathOf(target.transform) + " is disabled");
        else
            target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
    }

    // NGUI's camera sends nothing to a disabled button or an object whose collider is off.
    static bool Disabled(GameObject go)
    {
        UIButton button = go.GetComponent<UIButton>();
        Collider collider = go.GetComponent<Collider>();
        Collider2D collider2D = go.GetComponent<Collider2D>();
        return (button != null && !button.isEnabled) || (collider != null && !collider.enabled) || (collider2D != null && !collider2D.enabled);
    }

    // Anything that takes OnClick and is not disabled: a button, a toggle, a UIButtonMessage or a script of the game.
    static bool Clickable(GameObject go)
    {
        if (Disabled(go))
            return false;
        foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            for (Type type = mb.GetType(); type != typeof(MonoBehaviour) && type != null; type = type.BaseType)
                if (type.GetMethod("OnClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null)
                    return mb.enabled;
        return false;
    }

    // The active object at a path as the screen shows it, or the one active object of that name.
    static GameObject Find(string path)
    {
        List<GameObject> named = new List<GameObject>();
        foreach (GameObject root in EngineLoop.RootObjects())
            foreach (Transform t in root.GetComponentsInChildren<Transform>())
            {
                if (PathOf(t) == path)
                    return t.gameObject;
                if (t.name == path)
                    named.Add(t.gameObject);
            }
        if (named.Count == 1)
            return named[0];
        Console.WriteLine(named.Count == 0 ? "! nothing active at " + path : "! " + named.Count + " active objects are named " + path);
        return null;
    }

    static string PathOf(Transform t)
    {
        return t.parent == null ? Named(t) : PathOf(t.parent) + "/" + Named(t);
    }
}
