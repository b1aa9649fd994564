using System;
using System.Globalization;
using System.Linq;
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
                    Engine.Pause(true);
                    Engine.Quit();
                    return false;
                default:
                    Console.WriteLine(Help);
                    break;
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("! " + e.Message);
        }
        return true;
    }

    /// <summary>Presses an active, enabled button whose onClick list calls that handler: the one
    /// at the path arg, or named arg, when given. OnPress (arg true or false) and OnDragOut (arg
    /// the object dragged out of) are the touch messages that the widget kit sends to a pressable
    /// button's object holding a component of that type.</summary>
    public static void Tap(string target, string arg)
    {
        string[] parts = target.Split('.');
        if (parts.Length == 2 && (parts[1] == "OnPress" || parts[1] == "OnDragOut"))
        {
            MonoBehaviour held = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>(false)
                .FirstOrDefault(c => c.GetType().Name == parts[0] && Pressable(c.GetComponent<UIButton>()))
                ?? throw new ArgumentException("no " + parts[0] + " on a button that can be pressed now");
            object value = parts[1] == "OnPress" ? (object)bool.Parse(arg ?? "true") : SceneKit.Find(arg ?? held.name) ?? throw new ArgumentException("no object " + arg);
            Input.touching = true;
            held.gameObject.SendMessage(parts[1], value);
            return;
        }
        UIButton button = UnityEngine.Object.FindObjectsOfType<UIButton>(false).FirstOrDefault(b => Pressable(b)
                && b.onClick.Any(d => d.ToString() == target) && (arg == null || b.name == arg || SceneKit.PathOf(b.transform).EndsWith("/" + arg)))
            ?? throw new ArgumentException("no button calling " + target + (arg == null ? "" : " at " + arg) + " can be pressed now");
        Click(button);
    }

    /// <summary>Presses a real button through its onClick list.</summary>
    public static void Press(string path)
    {
        UIButton button = SceneKit.Find(path)?.GetComponent<UIButton>() ?? throw new ArgumentException("no button " + path);
        if (!Pressable(button))
        {
            Console.WriteLine("! " + path + " can't be pressed now");
            return;
        }
        Click(button);
    }

    private static bool Pressable(UIButton button)
    {
        return button != null && button.isEnabled && button.gameObject.activeInHierarchy;
    }

    private static void Click(UIButton button)
    {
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
