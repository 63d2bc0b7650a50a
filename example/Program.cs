// The host: plays Unity's part for one scene. It builds the scene (Scenes.cs), runs frames of 0.02 s and feeds a person's input,
// read from standard input one event a line (see README). It does no script's work: it only builds scenes, runs frames and delivers input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    public static int Main(string[] args)
    {
        if (args.Length < 1 || Array.IndexOf(Scenes.Names, args[0]) < 0)
        {
            Console.Error.WriteLine("usage: Example <" + string.Join("|", Scenes.Names) + "> < input.txt");
            return 2;
        }
        Start(args[0]);
        string line;
        while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            Do(line);
        }
        return 0;
    }

    public static void Start(string scene)
    {
        Engine.sceneLoader = Scenes.Build;
        Engine.LoadLevel(scene);
    }

    public static void Frames(int n)
    {
        for (int i = 0; i < n && !Engine.quitRequested; i++) Engine.Step();
    }

    // One input event; every event but `frames` and `screen` is followed by one frame.
    public static void Do(string line)
    {
        string[] parts = line.Split(new[] { ' ' }, 2);
        string verb = parts[0], rest = parts.Length > 1 ? parts[1].Trim() : string.Empty;
        string[] words = rest.Split(new[] { ' ' }, 2);
        switch (verb)
        {
            case "frames": Frames(int.Parse(rest)); return;
            case "screen": Screen(); return;
            case "tap": Engine.nextMouseDown = true; break;
            case "key": Engine.keysDown.Add((KeyCode)Enum.Parse(typeof(KeyCode), rest)); Engine.Step(); return;
            case "click": Click(rest); return;
            case "call": Call(words[0], words.Length > 1 ? words[1] : null); break;
            case "type":
                {
                    InputField field = Find<InputField>(words[0]);
                    if (field == null) Console.WriteLine("host: no input field " + words[0]);
                    else field.text = words.Length > 1 ? words[1] : string.Empty;
                    break;
                }
            case "drag":
                {
                    ScrollRect scroll = Find<ScrollRect>(words[0]);
                    if (scroll == null) Console.WriteLine("host: no scroll view " + words[0]);
                    else scroll.velocity = new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), 0);
                    break;
                }
            case "pause":
            case "resume":
                foreach (GameObject go in Engine.AllObjects())
                    foreach (Component c in go.GetComponentsOfScripts()) Engine.CallMessage(c, "OnApplicationPause", verb == "pause");
                break;
            default: Console.WriteLine("host: unknown event " + verb); return;
        }
        Frames(1);
    }

    static List<Component> GetComponentsOfScripts(this GameObject go)
    {
        List<Component> list = new List<Component>();
        foreach (Component c in go.components) if (c is MonoBehaviour) list.Add(c);
        return list;
    }

    static T Find<T>(string name) where T : Component
    {
        foreach (GameObject go in Engine.AllObjects())
            if (go.name == name && go.activeInHierarchy && go.GetComponent<T>() != null) return go.GetComponent<T>();
        return null;
    }

    // The active uGUI button of that name is clicked; else the IMGUI button of that label answers at the next OnGUI.
    public static void Click(string name)
    {
        Button button = Find<Button>(name);
        if (button != null)
        {
            if (button.interactable && button.enabled) Engine.Guard(button.onClick.Invoke);
            else Console.WriteLine("host: " + name + " is not interactable");
            Frames(1);
            return;
        }
        GUI.clicked = name;
        Frames(1);
        if (!GUI.shown.Contains("[" + name + "]")) Console.WriteLine("host: nothing named " + name + " to click");
    }

    // A scene button's persistent listener: the public METHOD of the scene's TYPE script, with an optional argument.
    public static void Call(string target, string arg)
    {
        int dot = target.LastIndexOf('.');
        string typeName = target.Substring(0, dot), methodName = target.Substring(dot + 1);
        foreach (GameObject go in Engine.AllObjects())
            foreach (Component c in go.GetComponentsOfScripts())
            {
                if (c.GetType().Name != typeName) continue;
                foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (m.Name != methodName || ps.Length > 1 || (arg != null && ps.Length == 0)) continue;
                    // No argument given: the parameter's default, else what an unset listener argument holds ("" or 0 / false).
                    object none = ps.Length == 0 ? null : ps[0].HasDefaultValue ? ps[0].DefaultValue
                        : ps[0].ParameterType == typeof(string) ? "" : Activator.CreateInstance(ps[0].ParameterType);
                    object[] args = ps.Length == 0 ? null : new[] { arg == null ? none : Convert.ChangeType(arg, ps[0].ParameterType, CultureInfo.InvariantCulture) };
                    Engine.Guard(() =>
                    {
                        try { m.Invoke(c, args); }
                        catch (TargetInvocationException e) { throw e.InnerException; }
                    });
                    return;
                }
            }
        Console.WriteLine("host: no " + target + " in the scene");
    }

    // What is on screen: each active UI object with its text, then the IMGUI labels and buttons of the last frame.
    public static void Screen()
    {
        Console.WriteLine("--- screen ---");
        foreach (GameObject go in Engine.AllObjects())
        {
            if (!go.activeInHierarchy || !(go.transform is RectTransform)) continue;
            int depth = 0;
            for (Transform t = go.transform.parent; t != null; t = t.parent) depth++;
            string line = new string(' ', depth * 2) + go.name;
            Text text = go.GetComponent<Text>();
            InputField input = go.GetComponent<InputField>();
            Button button = go.GetComponent<Button>();
            if (text != null) line += ": \"" + text.text.Replace("\n", "\\n") + "\"";
            if (input != null) line += ": [" + input.text + "]";
            if (button != null) line += button.interactable ? " (button)" : " (button, off)";
            Console.WriteLine(line);
        }
        if (GUI.shown.Count > 0) Console.WriteLine("IMGUI: " + string.Join(" ", GUI.shown));
        Console.WriteLine("--------------");
    }
}
