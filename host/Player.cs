using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// Drives the scene as a player would, one typed command at a time:
/// tap Component.Method [arg] | press path | type path text | wait seconds | pause | resume |
/// network on|off | screen [path] | quit.
/// </summary>
public static class Player
{
    public const string Help = "commands: tap <Component>.<Method> [arg], press <button path>, type <input path> <text>, wait <seconds>, pause, resume, network on|off, screen [path], quit";

    /// <summary>Runs one command; false once the player quits.</summary>
    public static bool Do(string line)
    {
        string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        string rest = words.Length > 1 ? line.Trim().Substring(words[0].Length).Trim() : "";
        try
        {
            switch (words[0])
            {
                case "tap":
                    Tap(words[1], words.Length > 2 ? words[2] : null);
                    break;
                case "press":
                    Press(rest);
                    break;
                case "type":
                    Type(words[1], words.Length > 2 ? words[2] : "");
                    break;
                case "wait":
                    Engine.Run(float.Parse(rest, CultureInfo.InvariantCulture));
                    break;
                case "pause":
                case "resume":
                    Engine.Pause(words[0] == "pause");
                    break;
                case "network":
                    Application.internetReachability = rest == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
                    break;
                case "screen":
                    Console.Write(Screen(rest));
                    break;
                case "quit":
                    Engine.Quit();
                    return false;
                default:
                    Console.WriteLine(Help);
                    break;
            }
        }
        catch (Exception e) when (!(e is TargetInvocationException))
        {
            Console.WriteLine("! " + e.Message);
        }
        return true;
    }

    /// <summary>Presses a button wired to the public handler of the scene's one component of
    /// that type; the button is the object at the path arg, or one named arg. A handler with a
    /// parameter gets arg converted to its type.</summary>
    public static void Tap(string target, string arg)
    {
        string[] parts = target.Split('.');
        MonoBehaviour component = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>(true).FirstOrDefault(c => c.GetType().Name == parts[0])
            ?? throw new ArgumentException("no component " + parts[0]);
        MethodInfo[] methods = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .Where(m => m.Name == parts[1]).ToArray();
        MethodInfo method = methods.FirstOrDefault(m => m.GetParameters().Length == (arg == null ? 0 : 1))
            ?? methods.FirstOrDefault(m => m.GetParameters().Length == 0)
            ?? throw new ArgumentException("no method " + target);
        GameObject button = arg == null ? null : SceneKit.Find(arg);
        bool temporary = button == null;
        if (temporary) button = new GameObject(arg ?? parts[1]);
        UIButton.current = button.GetComponent<UIButton>() ?? button.AddComponent<UIButton>();
        Input.touching = true;
        ParameterInfo[] parameters = method.GetParameters();
        object[] args = parameters.Length == 0 ? null : new[] { Convert.ChangeType(arg, parameters[0].ParameterType, CultureInfo.InvariantCulture) };
        try
        {
            method.Invoke(component, args);
        }
        catch (TargetInvocationException e)
        {
            Engine.LogException(e.InnerException);
        }
        finally
        {
            if (temporary) UnityEngine.Object.DestroyImmediate(button);
        }
    }

    /// <summary>Presses a real button through its onClick list.</summary>
    public static void Press(string path)
    {
        UIButton button = SceneKit.Find(path)?.GetComponent<UIButton>() ?? throw new ArgumentException("no button " + path);
        if (!button.isEnabled || !button.gameObject.activeInHierarchy)
        {
            Console.WriteLine("! " + path + " can't be pressed now");
            return;
        }
        UIButton.current = button;
        Input.touching = true;
        try
        {
            EventDelegate.Execute(button.onClick);
        }
        catch (Exception e)
        {
            Engine.LogException(e);
        }
    }

    /// <summary>Types text into an input; its onChange handlers run.</summary>
    public static void Type(string path, string text)
    {
        UIInput input = SceneKit.Find(path)?.GetComponent<UIInput>() ?? throw new ArgumentException("no input " + path);
        input.value = text;
        EventDelegate.Execute(input.onChange);
    }

    private static bool Hidden(Transform t)
    {
        for (; t != null; t = t.parent)
        {
            UIWidget w = t.GetComponent<UIWidget>();
            UIPanel p = t.GetComponent<UIPanel>();
            if (w != null && w.alpha <= 0f || p != null && p.alpha <= 0f) return true;
        }
        return false;
    }

    /// <summary>What a player would see: every active label's text and active sprite's name, by
    /// object path.</summary>
    public static string Screen(string under = "")
    {
        var text = new StringBuilder();
        foreach (UIWidget w in UnityEngine.Object.FindObjectsOfType<UIWidget>(false))
        {
            string path = SceneKit.PathOf(w.transform);
            if (Hidden(w.transform) || !path.Contains(under)) continue;
            string shown = w is UILabel label ? label.text : w is UISprite sprite ? "[" + sprite.spriteName + "]" : null;
            if (!string.IsNullOrEmpty(shown) && shown != "[]") text.AppendLine(path + ": " + shown.Replace("\n", "\\n"));
        }
        return text.ToString();
    }
}
