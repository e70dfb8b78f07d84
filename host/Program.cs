// The start: plays the engine's part for the game, reading the players' controls as typed commands.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using InControl;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        // The first argument is the player count, 2 when none is given.
        int players = args.Length > 0 ? int.Parse(args[0]) : 2;
        if (players < 1 || players > 4)
        {
            Console.WriteLine("players: 1 to 4");
            return;
        }
        // The main menu is built and has run one frame before any command is read.
        Scenes.Start(players);
        Console.WriteLine($"{players} players; scene {SceneManager.activeSceneName}");
        string line;
        // Stops when the game asks to quit, at the end of input, or on a line that is only quit.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            try
            {
                // Repeated spaces don't make empty words, because empty entries are dropped.
                Console.WriteLine(Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)));
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentOutOfRangeException)
            {
                // A missing or unreadable word prints this message, so one bad command does not
                // end the loop.
                Console.WriteLine($"bad arguments: {line}");
            }
        }
    }

    private static string Run(string[] words)
    {
        // An empty line gives null and falls through to the unknown-command case.
        switch (words.FirstOrDefault())
        {
            case "wait":
                // Seconds become whole frames of 1/60 s: wait 1.5 runs 90 frames, and wait 0.01
                // rounds to 1; the loop stops early once the game asks to quit.
                for (int i = 0; i < Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / EngineLoop.FRAME_TIME) && !Application.quitRequested; i++)
                {
                    EngineLoop.RunFrame();
                }
                return $"time {Time.time:F2} s; scene {SceneManager.activeSceneName}";
            case "press":
                Input.PressButton(words[1]);
                return $"{words[1]} goes down on the next frame";
            case "click":
                // A missing object, or one without a Button, gives null through the ?. operators
                // and is reported below.
                Button button = GameObject.Find(words[1])?.GetComponent<Button>();
                button?.onClick.Invoke();
                return button ? $"clicked {words[1]}" : $"no active button named {words[1]}";
            case "set":
                // Players are numbered from 1, so set 1 uses Devices[0]; a number outside the list
                // is reported as bad arguments.
                InputDevice device = InputManager.Devices[int.Parse(words[1]) - 1];
                // Only public instance fields are found; an unknown name leaves control null, and
                // nothing is set.
                FieldInfo control = typeof(InputDevice).GetField(words[2]);
                float value = float.Parse(words[3], CultureInfo.InvariantCulture);
                // Buttons are readonly InputControl fields, so their Value is set in place: set 1
                // Action1 1 presses Action1, since IsPressed needs more than 0.5.
                if (control?.GetValue(device) is InputControl pressable)
                {
                    pressable.Value = value;
                }
                else
                {
                    // The stick fields are plain floats and take the value directly, as in set 2
                    // LeftStickX -1.
                    control?.SetValue(device, value);
                }
                return control == null ? $"unknown control: {words[2]}" : $"player {words[1]} {words[2]} = {value}";
            case "list":
                // Only active objects are listed, each with its position on its own indented line.
                return SceneManager.activeSceneName + string.Concat(EngineLoop.Objects.Where(o => o.activeSelf).Select(o => $"\n  {o.name} {o.transform.position}"));
            case "inspect":
                // Unlike list, this also finds inactive objects; with duplicate names, the first
                // one in Objects is shown.
                GameObject target = EngineLoop.Objects.FirstOrDefault(o => o.name == words[1]);
                return target ? Inspect(target) : $"no object named {words[1]}";
            default:
                return $"unknown command: {string.Join(' ', words)}";
        }
    }

    /// <summary>
    /// Each component with the fields its own classes declare.
    /// </summary>
    private static string Inspect(GameObject target)
    {
        string text = $"{target.name} ({(target.activeSelf ? "active" : "inactive")}, tag {target.tag})";
        foreach (Component component in target.GetComponents<Component>())
        {
            text += "\n  " + component.GetType().Name;
            // Walks up the class chain and stops at Unity's base classes, so only game fields
            // show; DeclaredOnly lists each field once, at the class that declares it.
            for (Type type = component.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    text += $"\n    {field.Name} = {Show(field.GetValue(component))}";
                }
            }
        }
        return text;
    }

    /// <summary>
    /// The case order matters: Component comes before Object to show the owning object's name, and
    /// string and IDictionary come before IEnumerable. A destroyed object prints null, and floats
    /// print 2.5f as 2.5 and 1f as 1.
    /// </summary>
    private static string Show(object value) => value switch
    {
        null => "null",
        Component component => component ? component.gameObject.name : "null",
        UnityEngine.Object unityObject => unityObject ? unityObject.name : "null",
        float number => number.ToString("0.##", CultureInfo.InvariantCulture),
        string text => text,
        IDictionary map => "{" + string.Join(", ", map.Keys.Cast<object>().Select(k => $"{k}: {Show(map[k])}")) + "}",
        IEnumerable items => "[" + string.Join(", ", items.Cast<object>().Select(Show)) + "]",
        _ => value.ToString()
    };
}
