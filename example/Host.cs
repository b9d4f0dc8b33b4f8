// The example host: the host's part of the game and no more. It builds the scenes in code
// (Scenes.cs), runs the frames, reads typed commands standing for the player's input, the physics
// engine's collisions and the editor's inspector, and prints what the screen shows.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Host
{
    static void Main()
    {
        Console.Write(Start());
        for (string line; (line = Console.ReadLine()) != null && line.Trim() != "quit";) Console.Write(Run(line));
    }

    /// <summary>A fresh run: nothing saved yet, in scene "Menu".</summary>
    public static string Start()
    {
        PlayerPrefs.saved.Clear();
        Engine.build = Scenes.Build;
        return Run("load Menu");
    }

    /// <summary>Runs one command line and returns what it printed.</summary>
    public static string Run(string line)
    {
        var console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            Do(line.Trim().Split(' ', 2));
        }
        catch (Exception e)
        {
            Console.WriteLine("error: " + e.Message);
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    static void Do(string[] words)
    {
        var arg = words.Length > 1 ? words[1] : "";
        var args = arg.Split(' ');
        switch (words[0])
        {
            case "show":
                foreach (var o in Engine.objects.Where(o => o.transform.parent == null)) Show(o.transform, "");
                break;
            case "inspect":
                foreach (var c in Find(arg).components)
                {
                    Console.WriteLine(c.GetType().Name);
                    foreach (var f in Engine.Fields(c.GetType())) Console.WriteLine($"  {f.Name} = {Format(f.GetValue(c))}");
                }
                break;
            case "click":
                var selected = EventSystem.current.currentSelectedGameObject = Find(arg);
                var button = selected.GetComponent<Button>();
                if (button != null && button.enabled) button.onClick.Invoke();
                Engine.Step();
                break;
            case "tap":
                Input.down = Input.held = true;
                Engine.Step();
                break;
            case "drag":
                for (var i = 0; i < (args.Length > 1 ? int.Parse(args[1]) : 1); i++)
                {
                    (Input.held, Input.mouseX) = (true, float.Parse(args[0], CultureInfo.InvariantCulture));
                    Engine.Step();
                }
                break;
            case "key":
                Input.key = Enum.Parse<KeyCode>(arg);
                Engine.Step();
                break;
            case "hit":
                var ball = GameObject.FindGameObjectWithTag("Player");
                var collision = new Collision { gameObject = Find(arg) };
                Engine.Send(ball, "OnCollisionEnter", collision);
                Engine.Step();
                Engine.Send(ball, "OnCollisionExit", collision);
                Engine.Step();
                break;
            case "wait":
                for (var frames = MathF.Round(float.Parse(arg, CultureInfo.InvariantCulture) / Time.deltaTime); frames > 0; frames--) Engine.Step();
                break;
            case "set":
                var component = Find(string.Join(' ', args[..^3])).components.First(c => c.GetType().Name == args[^3]);
                Set(component, args[^2], args[^1]);
                Engine.Call(component, "OnValidate");
                break;
            case "load":
                Engine.Load(arg);
                break;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                break;
        }
    }

    static GameObject Find(string name) => GameObject.Find(name) ?? throw new ArgumentException("no active object named " + name);

    static void Show(Transform t, string indent)
    {
        if (!t.gameObject.activeInHierarchy) return;
        var text = t.GetComponent<Text>();
        var button = t.GetComponent<Button>();
        Console.WriteLine($"{indent}{t.name} {t.position}" + (text != null ? $" \"{text.text}\"" : "") + (button != null && !button.enabled ? " [disabled]" : ""));
        foreach (Transform child in t) Show(child, indent + "  ");
    }

    static string Format(object value) => value is IEnumerable list and not string and not UnityEngine.Object
        ? "[" + string.Join(", ", list.Cast<object>().Select(Format)) + "]"
        : value?.ToString() ?? "null";

    /// <summary>Sets a field as the inspector does, static ones too; text is converted to the field's type.</summary>
    internal static void Set(object target, string field, object value)
    {
        var f = target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
        if (value is string s && f.FieldType != typeof(string))
            value = f.FieldType.IsEnum ? Enum.Parse(f.FieldType, s) : Convert.ChangeType(s, f.FieldType, CultureInfo.InvariantCulture);
        f.SetValue(f.IsStatic ? null : target, value);
    }
}
