using System;
using System.Globalization;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: does the Unity player's part. It loads build index 0 and runs the frame loop at wall-clock speed;
/// a line on standard input, "ObjectName.Method [argument]", is delivered to that object as a click.
/// The console shows the game's Debug output and what the screen holds (ScreenLog).
/// Usage: dotnet run --project example -- [server address:port]
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        if (args.Length > 0)
        {
            string[] parts = args[0].Split(':');
            SceneTable.serverAddress = parts[0];
            if (parts.Length > 1)
            {
                SceneTable.serverPort = int.Parse(parts[1]);
            }
        }
        // The connection check pings this machine's server address, never the address the code names.
        Ping.AddressOverride = SceneTable.serverAddress;

        ScreenLog.Start();
        SceneTable.Register();
        SceneManager.LoadScene(0);

        Thread input = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string click = line.Trim();
                if (click.Length > 0)
                {
                    Engine.Post(() => Click(click));
                }
            }
        });
        input.IsBackground = true;
        input.Start();

        Engine.RunRealtime(() =>
        {
            ScreenLog.Frame();
            return true;
        });
    }

    /// <summary>
    /// Calls "ObjectName.Method [argument]" on the named object, as a button's onClick calls its handler:
    /// the object may be inactive (it is looked for under the active roots too), the method may be
    /// static, and the argument is text, a number, an enum value or the name of an object.
    /// "ButtonName.onClick" presses that Button (runs the listeners the code added).
    /// </summary>
    public static void Click(string line)
    {
        int space = line.IndexOf(' ');
        string target = space < 0 ? line : line.Substring(0, space);
        string argument = space < 0 ? null : line.Substring(space + 1).Trim();
        int dot = target.LastIndexOf('.');
        GameObject go = dot > 0 ? FindAny(target.Substring(0, dot)) : null;
        if (go == null)
        {
            Debug.LogWarning("Click: no object for " + line);
            return;
        }
        string method = target.Substring(dot + 1);
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        foreach (MonoBehaviour script in go.GetComponents<MonoBehaviour>())
        {
            foreach (MethodInfo info in script.GetType().GetMethods(flags))
            {
                ParameterInfo[] ps = info.GetParameters();
                if (info.Name != method || ps.Length != (argument == null ? 0 : 1))
                {
                    continue;
                }
                object[] args = argument == null ? null : new[] { Convert(argument, ps[0].ParameterType) };
                if (args != null && args[0] == null && ps[0].ParameterType != typeof(string))
                {
                    continue;
                }
                info.Invoke(info.IsStatic ? null : script, args);
                return;
            }
        }
        UnityEngine.UI.Button button = go.GetComponent<UnityEngine.UI.Button>();
        if (method == "onClick" && button != null)
        {
            button.onClick.Invoke();
            return;
        }
        Debug.LogWarning("Click: " + go.name + " has no " + method + (argument == null ? "()" : "(" + argument + ")"));
    }

    static object Convert(string text, Type type)
    {
        try
        {
            if (type == typeof(string)) return text;
            if (type.IsEnum) return Enum.Parse(type, text);
            if (type == typeof(GameObject)) return FindAny(text);
            if (typeof(Component).IsAssignableFrom(type)) return FindAny(text)?.GetComponent(type);
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>An active object of that name (or path), else one under an active root, active or not.</summary>
    static GameObject FindAny(string name)
    {
        GameObject go = GameObject.Find(name);
        if (go != null) return go;
        string leaf = name.Substring(name.LastIndexOf('/') + 1);
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            if (t.parent == null)
            {
                GameObject found = Utility.FindDeepChilld(t, leaf);
                if (found != null) return found;
            }
        }
        return null;
    }
}
