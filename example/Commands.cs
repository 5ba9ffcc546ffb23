/*
 * Runs a test script line by line: Run strips comments and blanks, splits each line on spaces and
 * hands the words to Execute, which sends the first word to a Host call or to a reflection helper.
 * Run stops at the first line that throws, prints its number, text and exception to standard
 * error, and returns false. Call and Show look up a component by its short type name on the named
 * object itself. Most commands that change the scene run a frame with Host.Frame, so the next line
 * sees the result.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using PromoPlugin;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Runs the example's commands, one a line; '#' starts a comment. PATH is an object's name path
/// from its root, such as "Canvas/Pause".
/// </summary>
public static class Commands
{
    /// <summary>
    /// Private and static members are included, so Call and Show can reach non-public methods,
    /// fields and properties.
    /// </summary>
    const BindingFlags Members = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

    public static bool Run(TextReader input)
    {
        string line;
        int number = 0;
        while ((line = input.ReadLine()) != null)
        {
            // The count includes blank and comment-only lines, so the reported number matches the
            // line in the script.
            number++;
            // Text from the first '#' on is dropped before trimming, so a comment-only line
            // becomes empty and is skipped.
            line = line.Split('#')[0].Trim();
            if (line.Length == 0) continue;
            try
            {
                Execute(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            }
            catch (Exception e)
            {
                // Invoke wraps what a called method throws in TargetInvocationException;
                // unwrapping reports the method's own exception.
                var cause = e is TargetInvocationException t ? t.InnerException : e;
                Console.Error.WriteLine($"line {number}: {line}: {cause}");
                return false;
            }
        }
        return true;
    }

    public static void Execute(string[] w)
    {
        // A command given too few words throws when indexed, and Run reports it as a failure of
        // that line.
        switch (w[0])
        {
            case "load": SceneManager.LoadScene(w[1]); Host.Frame(); break;
            case "wait": Host.Run(Number(w[1])); break;
            case "key": Host.PressKey(Enum.Parse<KeyCode>(w[1])); break;
            case "swipe": Swipe(w[1]); break;
            case "click": Host.Click(Find(w[1])); break;
            // The x and y words are world coordinates, turned into screen pixels through the main
            // camera; a fifth word is optional and defaults to 0.
            case "drag": Host.Drag(Find(w[1]), Camera.main.WorldToScreenPoint(new Vector3(Number(w[2]), Number(w[3]))), w.Length > 4 ? Number(w[4]) : 0); break;
            case "call": Call(Find(w[1]), w[2], w.Skip(3).ToArray()); break;
            case "state": State(Find(w[1]).GetComponent<Animator>(), w[2], w.Length > 3 ? w[3] : null); break;
            case "show": Show(Find(w[1]), w[2]); break;
            case "screen": Host.SetScreen(int.Parse(w[1]), int.Parse(w[2])); break;
            case "platform": Host.SetPlatform(Enum.Parse<RuntimePlatform>(w[1])); break;
            case "language": Host.SetSystemLanguage(Enum.Parse<SystemLanguage>(w[1])); break;
            case "seed": UnityEngine.Random.InitState(int.Parse(w[1])); break;
            case "pref": Pref(w[1], w[2]); break;
            case "promo": Promo(w.Skip(1).ToArray()); break;
            default: throw new ArgumentException("unknown command " + w[0]);
        }
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse the same under any system locale.
    /// </summary>
    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static GameObject Find(string path) => Host.Find(path) ?? throw new ArgumentException("no object " + path);

    /// <summary>
    /// A swipe across the middle of the screen, a third of its height or width long.
    /// </summary>
    static void Swipe(string direction)
    {
        // On a 1920x1080 screen the swipe starts at (960, 540); "right" ends at (1600, 540) and
        // "up" at (960, 900).
        var mid = new Vector2(Screen.width / 2f, Screen.height / 2f);
        float dx = Screen.width / 3f, dy = Screen.height / 3f;
        var to = direction switch
        {
            "up" => mid + new Vector2(0, dy),
            "down" => mid - new Vector2(0, dy),
            "left" => mid - new Vector2(dx, 0),
            "right" => mid + new Vector2(dx, 0),
            _ => throw new ArgumentException("swipe up, down, left or right"),
        };
        Host.Swipe(mid, to);
    }

    static Component Part(GameObject go, string type)
    {
        // Inactive components are searched too, but only those on go itself count, and the first
        // whose type name matches wins.
        return go.GetComponentsInChildren<Component>(true).FirstOrDefault(c => c.gameObject == go && c.GetType().Name == type)
            ?? throw new ArgumentException($"no {type} on {go.name}");
    }

    /// <summary>
    /// What a button, an animation event or a bound event does: calls COMPONENT.METHOD with the
    /// arguments converted to its parameter types.
    /// </summary>
    static void Call(GameObject go, string target, string[] args)
    {
        var parts = target.Split('.');
        var component = Part(go, parts[0]);
        // The first method with this name that accepts this many arguments is taken: for M(int a,
        // float b = 1), one or two arguments fit. First throws when none fits.
        var method = component.GetType().GetMethods(Members)
            .First(m => m.Name == parts[1] && m.GetParameters().Count(p => !p.IsOptional) <= args.Length && m.GetParameters().Length >= args.Length);
        var values = method.GetParameters()
            .Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
        var result = method.Invoke(component, values);
        // A method returning an IEnumerator is started as a coroutine on the component before the
        // frame runs.
        if (result is System.Collections.IEnumerator routine) ((MonoBehaviour)component).StartCoroutine(routine);
        Host.Frame();
    }

    static object Convert(string value, Type type)
    {
        // Enums are parsed by member name; other types go through ChangeType with the invariant
        // culture.
        if (type.IsEnum) return Enum.Parse(type, value);
        return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }

    static void State(Animator animator, string action, string state)
    {
        // Any action other than "enter" exits the current state.
        if (action == "enter") animator.EnterState(state);
        else animator.ExitState();
        Host.Frame();
    }

    static void Show(GameObject go, string target)
    {
        var parts = target.Split('.');
        // Each later part of the path reads a field of that name, or else a property.
        object value = parts[0] == "GameObject" ? go : Part(go, parts[0]);
        foreach (var name in parts.Skip(1))
        {
            var type = value.GetType();
            var field = type.GetField(name, Members);
            value = field != null ? field.GetValue(value) : type.GetProperty(name, Members).GetValue(value);
        }
        Host.Log($"{go.name} {target} = {Describe(value)}");
    }

    static string Describe(object value)
    {
        // Collections print their elements in brackets; strings print as text.
        if (value is System.Collections.IEnumerable list && !(value is string))
        {
            return "[" + string.Join(", ", list.Cast<object>()) + "]";
        }
        return value?.ToString() ?? "null";
    }

    /// <summary>
    /// What the more-games panel does: hands the store bridge those apps (alias and bundle alike)
    /// and runs frames until each has reported, writing its bundle, name and icon size to the log.
    /// The bridge staggers the requests by 0.1 s, and a frame sees each request finished; at most
    /// ten seconds of frames run.
    /// </summary>
    static void Promo(string[] aliases)
    {
        var bridge = MarketBridge.Instance;
        if (!bridge) throw new InvalidOperationException("no store bridge: load InitScene first");
        int left = aliases.Length;
        MarketBridge.Action report = (bundle, data) =>
        {
            left--;
            var icon = data.app_icon ? $"{data.app_icon.width}x{data.app_icon.height}" : "none";
            Host.Log($"Promo: {bundle} '{data.app_name}' icon {icon}");
        };
        MarketBridge.OnDataReceived += report;
        try
        {
            bridge.EnqueItems(aliases.Select(a => new PackageInfo(a, a)).ToArray());
            // The loop ends once as many reports have arrived as aliases were given, or after 600
            // frames.
            for (int i = 0; left > 0 && i < 600; i++) Host.Frame();
        }
        finally
        {
            // The handler is removed even when a request or a frame throws, so it does not stay on
            // the static event.
            MarketBridge.OnDataReceived -= report;
        }
    }

    static void Pref(string key, string value)
    {
        // The value is tried as an int, then a float, then kept as a string: "3" becomes an int,
        // "0.5" a float, "abc" a string.
        if (int.TryParse(value, out int i)) PlayerPrefs.SetInt(key, i);
        else if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) PlayerPrefs.SetFloat(key, f);
        else PlayerPrefs.SetString(key, value);
        PlayerPrefs.Save();
    }
}
