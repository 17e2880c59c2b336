using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: does the Unity player's part. It loads build index 0 and runs the frame loop at wall-clock speed;
/// a line on standard input, "ObjectName.Method [argument]", is delivered to that object as a click, and
/// "drag ObjectName dx dy" drags the finger from that object.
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
    /// static, and the argument is text, a number, an enum value or the name of an object (see FindAny).
    /// "ButtonName.onClick" presses that Button (runs the listeners the code added).
    /// </summary>
    public static void Click(string line)
    {
        if (line.StartsWith("drag "))
        {
            Drag(line);
            return;
        }
        // An object's name may hold spaces ("Light Item/upgradeBtn.onClick"): the argument follows the method.
        int space = line.IndexOf(' ', Math.Max(0, line.IndexOf('.')));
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
                // The typed argument fills the first parameter; the ones after it must have defaults.
                ParameterInfo[] ps = info.GetParameters();
                int given = argument == null ? 0 : 1;
                if (info.Name != method || ps.Length < given || Array.Exists(ps, p => p.Position >= given && !p.HasDefaultValue))
                {
                    continue;
                }
                object[] args = Array.ConvertAll(ps, p => p.Position < given ? Convert(argument, p.ParameterType) : p.DefaultValue);
                if (given == 1 && args[0] == null && ps[0].ParameterType != typeof(string))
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
            // A finger presses only a button that is on screen, not covered, and takes presses.
            if (!button.isActiveAndEnabled || !button.interactable || Covered(go))
            {
                Debug.LogWarning("Click: " + go.name + " is not on screen or does not take presses");
                return;
            }
            button.onClick.Invoke();
            return;
        }
        Debug.LogWarning("Click: " + go.name + " has no " + method + (argument == null ? "()" : "(" + argument + ")"));
    }

    /// <summary>Frames a typed drag's movement takes (a quick swipe at 60 frames a second).</summary>
    const int DragFrames = 12;

    /// <summary>
    /// "drag ObjectName dx dy [seconds]": the finger presses at the object's point on screen (a UI object's own
    /// position, a world object's through the game's camera), moves dx, dy pixels over a few frames (or the seconds
    /// held) and lets go. A UI object's pointer handlers hear it (PointerEvents). An object off screen, covered, or
    /// whose graphic takes no raycasts is not reached.
    /// </summary>
    public static void Drag(string line)
    {
        string[] parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        GameObject go = parts.Length == 4 || parts.Length == 5 ? FindAny(parts[1]) : null;
        float seconds = 0f;
        if (go == null || !float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float dx)
            || !float.TryParse(parts[3], NumberStyles.Float, CultureInfo.InvariantCulture, out float dy)
            || (parts.Length == 5 && !float.TryParse(parts[4], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)))
        {
            Debug.LogWarning("Drag: use drag ObjectName dx dy [seconds held] (" + line + ")");
            return;
        }
        UnityEngine.UI.Graphic own = go.GetComponent<UnityEngine.UI.Graphic>();
        if (!go.activeInHierarchy || (own != null && !own.raycastTarget) || Covered(go))
        {
            Debug.LogWarning("Drag: " + go.name + " is not on screen");
            return;
        }
        Vector3 at = go.transform.position;
        Action<Touch> events = null;
        if (go.GetComponent<RectTransform>() != null)
        {
            bool dragging = false;
            events = touch => PointerEvents(go, touch, ref dragging);
        }
        else
        {
            Camera cam = GameCamera.P != null ? GameCamera.P.mainCam : UnityEngine.Object.FindObjectOfType<Camera>();
            at = cam.WorldToScreenPoint(at);
        }
        Input.Drag(at, new Vector2(dx, dy), Math.Max(DragFrames, (int)(seconds * 60f)), events);
    }

    /// <summary>
    /// What Unity's event system hands a UI object's pointer handlers (its scripts and the scene's EventTrigger) for
    /// the finger: down on the press, begin drag on the first move, drag on each move, end drag and up on letting go.
    /// </summary>
    static void PointerEvents(GameObject go, Touch touch, ref bool dragging)
    {
        if (!go)
        {
            return;
        }
        var data = new PointerEventData { position = touch.position, delta = touch.deltaPosition };
        Component[] handlers = go.GetComponents<Component>();
        if (touch.phase == TouchPhase.Began)
        {
            foreach (IPointerDownHandler h in Handlers<IPointerDownHandler>(handlers)) h.OnPointerDown(data);
        }
        else if (touch.phase == TouchPhase.Moved)
        {
            if (!dragging)
            {
                dragging = true;
                foreach (IBeginDragHandler h in Handlers<IBeginDragHandler>(handlers)) h.OnBeginDrag(data);
            }
            foreach (IDragHandler h in Handlers<IDragHandler>(handlers)) h.OnDrag(data);
        }
        else if (touch.phase == TouchPhase.Ended)
        {
            if (dragging)
            {
                foreach (IEndDragHandler h in Handlers<IEndDragHandler>(handlers)) h.OnEndDrag(data);
            }
            foreach (IPointerUpHandler h in Handlers<IPointerUpHandler>(handlers)) h.OnPointerUp(data);
        }
    }

    /// <summary>
    /// Whether a graphic that takes the finger, stretched over its parent and drawn after the object (a later sibling
    /// of it or of one of its parents), lies over it, as the control panel's DisableScreen does.
    /// </summary>
    static bool Covered(GameObject go)
    {
        for (Transform t = go.transform; t.parent != null; t = t.parent)
        {
            for (int i = t.GetSiblingIndex() + 1; i < t.parent.childCount; i++)
            {
                GameObject cover = t.parent.GetChild(i).gameObject;
                UnityEngine.UI.Graphic graphic = cover.GetComponent<UnityEngine.UI.Graphic>();
                RectTransform rect = cover.GetComponent<RectTransform>();
                if (cover.activeSelf && graphic != null && graphic.enabled && graphic.raycastTarget
                    && rect.anchorMin == Vector2.zero && rect.anchorMax == Vector2.one)
                {
                    return true;
                }
            }
        }
        return false;
    }

    static IEnumerable<T> Handlers<T>(Component[] components)
    {
        foreach (Component c in components)
        {
            if (c is T handler && c is Behaviour b && b.enabled)
            {
                yield return handler;
            }
        }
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

    /// <summary>
    /// The object of that name, or path "Parent/Child" (the parent anywhere), active ones first, inactive ones under
    /// the active roots after them; "Name#n" in a path is the n-th (from 1) object of that name there, in the
    /// hierarchy's order (the rows of a list).
    /// </summary>
    static GameObject FindAny(string path)
    {
        var found = new List<GameObject>();
        string[] segments = path.Split('/');
        for (int i = 0; i < segments.Length; i++)
        {
            string segment = segments[i];
            int hash = segment.LastIndexOf('#');
            int n = 0;
            string name = hash > 0 && int.TryParse(segment.Substring(hash + 1), out n) ? segment.Substring(0, hash) : segment;
            var next = new List<GameObject>();
            if (i == 0)
            {
                foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
                {
                    if (t.parent == null)
                    {
                        Collect(t, name, next);
                    }
                }
            }
            else
            {
                foreach (GameObject parent in found)
                {
                    foreach (Transform child in parent.transform)
                    {
                        if (child.name == name)
                        {
                            next.Add(child.gameObject);
                        }
                    }
                }
            }
            found = n > 0 ? (n <= next.Count ? new List<GameObject> { next[n - 1] } : new List<GameObject>()) : next;
            if (found.Count == 0)
            {
                return null;
            }
        }
        return found.Find(go => go.activeInHierarchy) ?? found[0];
    }

    /// <summary>The objects of that name under t, depth first in sibling order.</summary>
    static void Collect(Transform t, string name, List<GameObject> found)
    {
        if (t.name == name)
        {
            found.Add(t.gameObject);
        }
        for (int c = 0; c < t.childCount; c++)
        {
            Collect(t.GetChild(c), name, found);
        }
    }
}
