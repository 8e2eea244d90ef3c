using System;
using System.Collections.Generic;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Object = UnityEngine.Object;

// What Unity does around the scripts: the scenes it can load, the player loop in real time, and taps on components.
public static class Start
{
    public const float FrameTime = 1f / 30f;
    public const float AfterTapSeconds = 1f;
    public const float TapWaitSeconds = 60f;
    public const float SettleSeconds = 3f;

    // The server stand-in on the port GeneralSettings names, before the first scene (as the live server would be up),
    // serving the build's Bundles folder and keeping its state in stateFolder.
    public static GameServerStandIn StartServer(int port, string stateFolder)
    {
        return GameServerStandIn.Start(port, System.IO.Path.Combine(AppContext.BaseDirectory, "Bundles"),
            System.Text.Encoding.UTF8.GetString(ConstantsNetwork.GetServerKeyBytes()), stateFolder);
    }

    // Points the loaded GeneralSettings at a server stand-in on another port (tests; GAME_SERVER_PORT).
    public static void UseServerPort(int port)
    {
        GeneralSettings settings = ResourceManager.GetGeneralSettings();
        for (int i = 0; i < settings.serverBaseUrls.Length; i++)
        {
            settings.serverBaseUrls[i] = "http://127.0.0.1:" + port + "/";
        }
    }

    public static void Setup()
    {
        GardenScenes.Register();
        Match3Scenes.Register();
    }

    public static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
    }

    // Runs the player loop for that much game time, paced by the clock (as on a device, where the network takes real time).
    public static void Play(float seconds)
    {
        Stopwatch clock = Stopwatch.StartNew();
        int frames = Math.Max(1, (int)Math.Ceiling(seconds / FrameTime - 1e-4));
        for (int i = 1; i <= frames; i++)
        {
            Runner.Frame(FrameTime);
            int ahead = (int)(i * FrameTime * 1000f - clock.ElapsedMilliseconds);
            if (ahead > 0)
            {
                Thread.Sleep(ahead);
            }
        }
    }

    // The player leaves the game: Unity tells the scripts it pauses and quits; the process ends a moment later (what the
    // scripts sent on the way out reaches the network).
    public static void Quit()
    {
        Console.WriteLine("[Host] quit");
        Runner.SendApplicationPause(true);
        Runner.SendApplicationQuit();
        Thread.Sleep(1000);
    }

    // Plays until done answers true or maxSeconds of game time have passed.
    public static bool PlayUntil(Func<bool> done, float maxSeconds)
    {
        for (float t = 0f; t < maxSeconds; t += FrameTime)
        {
            if (done())
            {
                return true;
            }
            Play(FrameTime);
        }
        return done();
    }

    // A line of input: `wait SECONDS`, `click OBJECT` (a tap on the scene at a live object), or a tap `Type.Method arg...`
    // on a live component (waiting until one is live).
    public static void Input(string line)
    {
        string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return;
        }
        if (words[0] == "wait")
        {
            Play(words.Length > 1 ? float.Parse(words[1], CultureInfo.InvariantCulture) : SettleSeconds);
            return;
        }
        Console.WriteLine("> " + line.Trim());
        // The player leaves the game (a share sheet, another app) and comes back: `focus false`, `focus true`.
        if (words[0] == "focus")
        {
            Runner.SendApplicationFocus(words.Length < 2 || words[1] == "true");
            Play(AfterTapSeconds);
            return;
        }
        if (words[0] == "click" && words.Length > 1)
        {
            Click(words[1]);
            return;
        }
        string error = null;
        if (!PlayUntil(() => Tap(words, out error), TapWaitSeconds))
        {
            Console.WriteLine("! " + error);
            return;
        }
        Play(AfterTapSeconds);
    }

    // A tap on the scene where the main camera shows the named live object (the mouse button down for a frame).
    private static void Click(string objectName)
    {
        GameObject target = GameObject.Find(objectName);
        if (target == null || Camera.main == null)
        {
            Console.WriteLine("! no live " + objectName + " in view");
            return;
        }
        Vector3 point = Camera.main.WorldToScreenPoint(target.transform.position);
        InputFeed.PressMouse(0, point);
        Play(FrameTime);
        InputFeed.ReleaseMouse(0, point);
        Play(AfterTapSeconds);
    }

    // Calls the public method on the first live component of the named type, or on the one of the live object named
    // after an @ (`Button.Press@BuyButton`: a button of many; `@PriceButton#2`: the second so named; `@Goal1/Color`: the
    // one under that parent), and prints what it answers (`GameController.GetCoins`); a component argument is a live
    // object's name; false (with why) when there is none yet.
    public static bool Tap(string[] words, out string error)
    {
        int at = words[0].IndexOf('@');
        string objectName = at > 0 ? words[0].Substring(at + 1) : null;
        string call = at > 0 ? words[0].Substring(0, at) : words[0];
        int dot = call.LastIndexOf('.');
        string typeName = dot > 0 ? call.Substring(0, dot) : call;
        string methodName = dot > 0 ? call.Substring(dot + 1) : "";
        string[] args = words.Skip(1).ToArray();
        Type type = FindType(typeName);
        if (type == null)
        {
            error = "no component type " + typeName;
            return false;
        }
        MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
            .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length >= args.Length
                && m.GetParameters().Skip(args.Length).All(p => p.IsOptional));
        if (method == null)
        {
            error = "no method " + typeName + "." + methodName + " taking " + args.Length + " arguments";
            return false;
        }
        Object target = null;
        if (!method.IsStatic)
        {
            int hash = objectName == null ? -1 : objectName.IndexOf('#');
            string name = hash > 0 ? objectName.Substring(0, hash) : objectName;
            int skip = hash > 0 ? int.Parse(objectName.Substring(hash + 1), CultureInfo.InvariantCulture) - 1 : 0;
            target = Object.FindObjectsOfType(type).Where(o => name == null || IsNamed(((Component)o).transform, name)).Skip(skip).FirstOrDefault();
            if (target == null)
            {
                error = "no live " + typeName + (objectName == null ? "" : " on " + objectName);
                return false;
            }
        }
        ParameterInfo[] ps = method.GetParameters();
        object[] values = new object[ps.Length];
        for (int i = 0; i < ps.Length; i++)
        {
            values[i] = i < args.Length ? Parse(args[i], ps[i].ParameterType) : ps[i].DefaultValue;
        }
        error = null;
        try
        {
            object result = method.Invoke(target, values);
            if (method.ReturnType != typeof(void))
            {
                Console.WriteLine("= " + (target == null ? "" : target.name + ": ") + result);
            }
        }
        catch (TargetInvocationException e)
        {
            Debug.LogException(e.InnerException);
        }
        return true;
    }

    // Whether the object's name, with its parents' before it, ends with the path (`Color`, `Goal1/Color`).
    private static bool IsNamed(Transform t, string path)
    {
        string[] names = path.Split('/');
        for (int i = names.Length - 1; i >= 0; i--, t = t.parent)
        {
            if (t == null || t.name != names[i])
            {
                return false;
            }
        }
        return true;
    }

    private static object Parse(string text, Type type)
    {
        if (type.IsEnum)
        {
            return Enum.Parse(type, text, true);
        }
        if (type == typeof(string))
        {
            return text;
        }
        if (type == typeof(UnityEngine.EventSystems.PointerEventData))
        {
            // The pointer of a touch on the tapped object, as the event system hands it on.
            return new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
        }
        if (typeof(Component).IsAssignableFrom(type) || type.IsInterface)
        {
            GameObject named = GameObject.Find(text);
            return named == null ? null : named.GetComponent(type);
        }
        return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    private static Type FindType(string name)
    {
        foreach (Assembly a in new[] { typeof(SceneLoader).Assembly, typeof(Component).Assembly })
        {
            foreach (Type t in a.GetTypes())
            {
                if ((t.FullName == name || t.Name == name) && typeof(Component).IsAssignableFrom(t))
                {
                    return t;
                }
            }
        }
        return null;
    }
}
