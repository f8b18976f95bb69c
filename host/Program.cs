// The start program: sets the data folder, starts the game server stand-in, loads the first scene and
// then plays the device's touch screen and back key from typed commands (see ../shared/DESIGN.md).
using System;
using System.Collections.Generic;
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
        using (GameServer server = GameServer.Start(EngineLoop.ResourcesFolder))
        {
            Application.LoadLevel(GameUtil.getSplashSceneName());
            Settle();
            string line;
            while (!EngineLoop.quitRequested && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0)
                    continue;
                Console.WriteLine("> " + line);
                if (!Run(line))
                    break;
                Settle();
            }
            Application.Quit();
        }
        return 0;
    }

    // One command; false for quit.
    static bool Run(string line)
    {
        string[] parts = line.Split(new[] { ' ' }, 2);
        string arg = parts.Length > 1 ? parts[1].Trim() : "";
        switch (parts[0])
        {
            case "screen":
                Screen();
                break;
            case "click":
                GameObject target = Find(arg);
                if (target != null)
                    target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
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
                if (float.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds))
                    EngineLoop.RunFor(seconds, FrameTime);
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine("! commands: screen, click PATH, type PATH TEXT, back, wait SECONDS, quit");
                break;
        }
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

    static void Screen()
    {
        Console.WriteLine("scene: " + Application.loadedLevelName);
        foreach (GameObject root in EngineLoop.RootObjects())
            Print(root.transform, root.name);
    }

    static void Print(Transform t, string path)
    {
        GameObject go = t.gameObject;
        if (!go.activeInHierarchy)
            return;
        UILabel label = go.GetComponent<UILabel>();
        if (label != null && label.enabled && label.text.Length > 0)
            Console.WriteLine("  label: " + label.text.Replace("\n", " / "));
        if (Clickable(go))
            Console.WriteLine("  click: " + path);
        for (int i = 0; i < t.childCount; i++)
            Print(t.GetChild(i), path + "/" + t.GetChild(i).name);
    }

    // Anything that takes OnClick: a button, a toggle, a UIButtonMessage or a script of the game.
    static bool Clickable(GameObject go)
    {
        foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            for (Type type = mb.GetType(); type != typeof(MonoBehaviour) && type != null; type = type.BaseType)
                if (type.GetMethod("OnClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null)
                    return mb.enabled;
        return false;
    }

    // The active object at a path from its root, or the one active object of that name.
    static GameObject Find(string path)
    {
        List<GameObject> named = new List<GameObject>();
        foreach (GameObject root in EngineLoop.RootObjects())
        {
            GameObject found = path == root.name ? root : path.StartsWith(root.name + "/") ? Walk(root.transform, path.Substring(root.name.Length + 1)) : null;
            if (found != null && found.activeInHierarchy)
                return found;
            foreach (Transform t in root.GetComponentsInChildren<Transform>())
                if (t.name == path)
                    named.Add(t.gameObject);
        }
        if (named.Count == 1)
            return named[0];
        Console.WriteLine(named.Count == 0 ? "! nothing active at " + path : "! " + named.Count + " active objects are named " + path);
        return null;
    }

    static GameObject Walk(Transform t, string rest)
    {
        foreach (string part in rest.Split('/'))
        {
            Transform next = null;
            for (int i = 0; i < t.childCount && next == null; i++)
                if (t.GetChild(i).name == part && t.GetChild(i).gameObject.activeInHierarchy)
                    next = t.GetChild(i);
            if (next == null)
                return null;
            t = next;
        }
        return t.gameObject;
    }
}
