using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The start: does the engine's part. It builds the scenes, opens "MainMenu", and turns typed commands into
/// taps, touches on the stick and passing time, printing what the screen shows on `show`.
/// </summary>
public static class Program
{
    /// <summary>The fingers that pressed on the stick, which alone get its drag and release.</summary>
    static readonly Dictionary<int, VirtualJoystick> fingers = new Dictionary<int, VirtualJoystick>();

    public static void Main()
    {
        Open();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                Console.Write(Run(line));
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                Console.WriteLine("commands: press NAME | touch X Y [FINGER] | drag X Y [FINGER] | release [FINGER] | wait S | show");
            }
        }
    }

    public static void Open()
    {
        Scenes.Register();
        SceneManager.LoadScene("MainMenu");
        Engine.EndOfFrame();
    }

    /// <summary>Carries out one command line and returns what it prints.</summary>
    public static string Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string said = "";
        switch (words.FirstOrDefault())
        {
            case null:
                return "";
            case "show":
                return Show();
            case "wait":
                for (int frames = (int)Math.Round(Number(words[1]) / Engine.FrameTime); frames > 0; frames--)
                    Engine.Frame();
                return "";
            case "press":
                said = Press(words[1]);
                break;
            case "touch":
            case "drag":
                said = Touch(words[0], Number(words[1]), Number(words[2]), words.Length > 3 ? int.Parse(words[3]) : 0);
                break;
            case "release":
                said = Touch(words[0], 0, 0, words.Length > 1 ? int.Parse(words[1]) : 0);
                break;
            default:
                throw new FormatException();
        }
        Engine.EndOfFrame();
        return said;
    }

    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    /// <summary>A tap on a button: calls the public method of that name on the first live behaviour that has it.</summary>
    static string Press(string name)
    {
        foreach (MonoBehaviour mb in Engine.Live().SelectMany(go => go.components.OfType<MonoBehaviour>()).Where(mb => mb.enabled).ToList())
        {
            MethodInfo method = mb.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
            if (method != null && method.DeclaringType.IsSubclassOf(typeof(MonoBehaviour)))
            {
                method.Invoke(mb, null);
                return "";
            }
        }
        return $"no button {name} on this screen\n";
    }

    /// <summary>A finger on the stick: a touch reaches it only inside its rectangle, a drag or release only from a finger on it.</summary>
    static string Touch(string what, float x, float y, int finger)
    {
        var data = new PointerEventData { pointerId = finger, position = new Vector2(x, y) };
        if (fingers.TryGetValue(finger, out VirtualJoystick held) && !held.gameObject.inScene)
            fingers.Remove(finger);
        if (what == "touch")
        {
            VirtualJoystick stick = Engine.Live().Select(go => go.GetComponent<VirtualJoystick>()).FirstOrDefault(s => s != null);
            var rect = stick?.GetComponent<Image>().rectTransform;
            if (rect == null || Math.Abs(x - rect.position.x) > rect.sizeDelta.x / 2 || Math.Abs(y - rect.position.y) > rect.sizeDelta.y / 2)
                return "the touch misses the stick\n";
            fingers[finger] = stick;
            stick.OnPointerDown(data);
        }
        else if (!fingers.TryGetValue(finger, out held))
            return $"finger {finger} is not on the stick\n";
        else if (what == "drag")
            held.OnDrag(data);
        else
        {
            fingers.Remove(finger);
            held.OnPointerUp(data);
        }
        return "";
    }

    /// <summary>The scene's name, then each live object, children indented under their parent, with what its parts show.</summary>
    public static string Show()
    {
        var screen = new StringBuilder($"scene {SceneManager.GetActiveScene().name}\n");
        foreach (GameObject go in Engine.Live().Where(go => go.transform.parent == null))
            Show(go, "", screen);
        return screen.ToString();
    }

    static void Show(GameObject go, string indent, StringBuilder screen)
    {
        Vector3 p = go.transform.position, up = go.transform.up;
        double angle = Math.Round(Mathf.Atan2(-up.x, up.y) * Mathf.Rad2Deg + 360) % 360;
        // Rounded first and 0 added, so that a small negative number shows as 0, not -0.
        double x = Math.Round(p.x, 2) + 0.0, y = Math.Round(p.y, 2) + 0.0;
        screen.Append(FormattableString.Invariant($"{indent}{go.name} ({x}, {y}) {angle}°"));
        foreach (Component c in go.components)
        {
            if (c is Text text)
                screen.Append($" \"{text.text}\"");
            else if (c is Slider slider)
                screen.Append(FormattableString.Invariant($" slider {slider.value:0.##} of {slider.maxValue:0.##}"));
            else if (c is Image image)
                screen.Append($" {image.color}");
            else if (c is SpriteRenderer renderer)
                screen.Append($" sprite {renderer.sprite?.name}");
            else if (c is AudioSource audio && audio.played != null)
                screen.Append($" played {audio.played.name}");
            else if (c is Animator animator)
                screen.Append(string.Concat(animator.values.Select(v => FormattableString.Invariant($" {v.Key}={v.Value}"))));
        }
        screen.Append('\n');
        foreach (Transform child in go.transform.children.Where(t => t.gameObject.activeSelf && !t.gameObject.dying))
            Show(child.gameObject, indent + "  ", screen);
    }
}
