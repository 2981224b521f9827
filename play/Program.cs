/*
 * Drives the game from a text script with no screen. Run points the engine host at the data folder
 * and the output writer, seeds the random generator, registers the scenes and loads scene 0, in
 * that order, and only then reads one command a line. Command splits a line into words and then
 * does one of several things: it looks up active objects by name, presses keys, clicks UI, sends
 * messages or prints members read by reflection. Every command that changes the game is followed
 * by one 1/30 s frame, so its effects are in place before the next line is read. A failing command
 * prints its message and the loop goes on.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The console host: does the engine's part of starting the game. It registers the scenes, loads
/// scene 0, runs frames of 1/30 s and takes one command a line from standard input until the
/// input ends or says quit.
/// </summary>
public static class Program
{
    public const float FrameTime = 1f / 30f;

    public static int Main(string[] args)
    {
        // Invariant culture makes float.Parse and Convert read and print a dot decimal whatever
        // the machine's locale, so "0.5" means half a second everywhere.
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        string data = "data";
        // The bound i + 1 < args.Length skips a trailing --data that has no value; when the flag
        // is given twice, the last one wins.
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--data")
            {
                data = args[i + 1];
            }
        }
        Run(Console.In, Console.Out, data);
        return 0;
    }

    public static void Run(TextReader input, TextWriter output, string dataFolder)
    {
        EngineHost.DataFolder = Path.GetFullPath(dataFolder);
        EngineHost.Out = output;
        // A fixed seed makes each run of the same script draw the same random sequence.
        UnityEngine.Random.InitState(1);
        Scenes.Register();
        EngineHost.LoadScene(0);
        EngineHost.Frame(FrameTime);

        string line;
        // QuitRequested is tested before each read, so a quit raised during a frame stops the loop
        // without taking another line.
        while (!EngineHost.QuitRequested && (line = input.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            // Each command is echoed with "> " so that its output can be told apart from the next
            // command's.
            output.WriteLine("> " + line);
            if (line == "quit")
            {
                break;
            }
            try
            {
                Command(line);
            }
            catch (Exception e)
            {
                // Reflection wraps a thrown exception in TargetInvocationException, so the inner
                // message is printed when there is one.
                output.WriteLine("command failed: " + (e.InnerException ?? e).Message);
            }
        }
        output.Flush();
    }

    static void Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // rest is every word from the third on, rejoined with single spaces: "type Name hello
        // world" gives "hello world".
        string rest = words.Length > 2 ? string.Join(" ", words.Skip(2)) : string.Empty;
        switch (words[0])
        {
            case "wait":
                // Seconds become whole frames, at least one: "wait 1" runs 30 frames, while "wait
                // 0.01" rounds 0.3 down to 0 and runs 1.
                int frames = Math.Max(1, (int)Math.Round(float.Parse(words[1]) / FrameTime));
                for (int i = 0; i < frames && !EngineHost.QuitRequested; i++)
                {
                    EngineHost.Frame(FrameTime);
                }
                // wait, show and scene return here and skip the frame at the end, which only the
                // commands that break out of the switch get.
                return;
            case "key":
                EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                break;
            case "release":
                EngineHost.ReleaseKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                break;
            case "swipe":
                // Only the word up gives an upward swipe; any other word swipes down.
                EngineHost.Swipe(words[1] == "up" ? 100f : -100f);
                break;
            case "click":
                Click(Find(words[1]));
                break;
            case "type":
                Find(words[1]).GetComponent<InputField>().text = rest;
                break;
            case "send":
                // With no fourth word the message is sent with no argument; the words from the
                // fourth on form the argument.
                Send(Find(words[1]), words[2], words.Length > 3 ? string.Join(" ", words.Skip(3)) : null);
                break;
            case "show":
                EngineHost.Print(words[1] + " " + words[2] + "." + words[3] + " = " + Show(Find(words[1]), words[2], words[3]));
                return;
            case "scene":
                EngineHost.Print("scene: " + EngineHost.CurrentSceneIndex + " " + EngineHost.CurrentSceneName);
                return;
            default:
                throw new ArgumentException("unknown command " + words[0]);
        }
        EngineHost.Frame(FrameTime);
    }

    static GameObject Find(string name)
    {
        // GameObject.Find matches only active objects, so a hidden object cannot be named until it
        // is shown.
        GameObject obj = GameObject.Find(name);
        if (obj == null)
        {
            throw new ArgumentException("no active object " + name);
        }
        return obj;
    }

    static void Click(GameObject obj)
    {
        Button button = obj.GetComponent<Button>();
        if (button != null)
        {
            button.onClick.Invoke();
            return;
        }
        Toggle toggle = obj.GetComponent<Toggle>();
        if (toggle == null)
        {
            throw new ArgumentException(obj.name + " is neither a Button nor a Toggle");
        }
        // A toggle has no click event to invoke here, so its state is flipped directly.
        toggle.isOn = !toggle.isOn;
    }

    static void Send(GameObject obj, string method, string arg)
    {
        if (arg == null)
        {
            obj.SendMessage(method);
            return;
        }
        // The argument type comes from the first attached MonoBehaviour that has a one-parameter
        // method of that name, public or not; with none, the text is sent as a string. For
        // example, a method taking int receives 3 for "3", and one taking an enum receives the
        // member parsed from its name.
        MethodInfo target = obj.GetComponents<MonoBehaviour>()
            .Select(b => b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            .FirstOrDefault(m => m != null && m.GetParameters().Length == 1);
        Type type = target != null ? target.GetParameters()[0].ParameterType : typeof(string);
        obj.SendMessage(method, type.IsEnum ? Enum.Parse(type, arg) : Convert.ChangeType(arg, type, CultureInfo.InvariantCulture));
    }

    static object Show(GameObject obj, string componentName, string memberName)
    {
        // The word GameObject selects the object itself; otherwise the first component whose short
        // type name matches exactly is used.
        object target = componentName == "GameObject" ? obj
            : obj.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == componentName);
        if (target == null)
        {
            throw new ArgumentException(obj.name + " has no " + componentName);
        }
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        // Walking the base types with DeclaredOnly finds private members declared on a base class,
        // which a lookup on the derived type alone misses. At each level a property is tried
        // before a field.
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            PropertyInfo property = type.GetProperty(memberName, flags | BindingFlags.DeclaredOnly);
            if (property != null)
            {
                return Text(property.GetValue(target));
            }
            FieldInfo field = type.GetField(memberName, flags | BindingFlags.DeclaredOnly);
            if (field != null)
            {
                return Text(field.GetValue(target));
            }
        }
        throw new ArgumentException(componentName + " has no member " + memberName);
    }

    static string Text(object value)
    {
        // Strings are enumerable but are printed whole. Other collections print their items
        // recursively, so a list of 1 and 2 gives "[1, 2]", and null prints as an empty string.
        if (value is System.Collections.IEnumerable list && !(value is string))
        {
            return "[" + string.Join(", ", list.Cast<object>().Select(Text)) + "]";
        }
        return Convert.ToString(value, CultureInfo.InvariantCulture);
    }
}
