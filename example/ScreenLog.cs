using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

/// <summary>
/// The start's screen, as console lines (the UI stand-ins draw nothing): each scene that loads, each
/// window that opens or closes, the menu MainMenu shows, the music and sound switches, the battle's
/// field (Battle), and each text on screen when it takes a new value (rich-text tags and trailing dots
/// left out, so animated dots print once; numbers print once they have held for a moment, so counters
/// and clocks print their settled value).
/// </summary>
public static class ScreenLog
{
    const float Settle = 1.2f;

    sealed class Seen
    {
        public string text, printed;
        public float since;
    }

    static readonly Dictionary<Component, Seen> texts = new Dictionary<Component, Seen>();
    static readonly HashSet<WindowsOpener> open = new HashSet<WindowsOpener>();
    static string menu, audio;
    static bool audioRead;
    static Vector3 lastHit;
    static Slot lastSlot;
    static readonly HashSet<FireWayPreview> shownPaths = new HashSet<FireWayPreview>();
    static string ownPath, ownPrinted, lastTurn, lastField = "";
    static float ownSince;
    static readonly Dictionary<SessionPosition, float> tankAt = new Dictionary<SessionPosition, float>();

    public static void Start()
    {
        SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("[scene] " + scene.name);
    }

    /// <summary>Called once a frame, before the frame runs.</summary>
    public static void Frame()
    {
        var nowOpen = new HashSet<WindowsOpener>();
        foreach (WindowsOpener window in UnityEngine.Object.FindObjectsOfType<WindowsOpener>())
        {
            if (window.isOpen)
            {
                nowOpen.Add(window);
            }
        }
        foreach (WindowsOpener window in nowOpen)
        {
            if (!open.Contains(window))
            {
                Console.WriteLine("[window] " + window.name + " opened");
                // What the window shows prints again, as it appears again.
                foreach (Component c in new List<Component>(texts.Keys))
                {
                    if (c && Under(c.transform, window.transform))
                    {
                        texts.Remove(c);
                    }
                }
            }
        }
        foreach (WindowsOpener window in open)
        {
            if (!nowOpen.Contains(window))
            {
                Console.WriteLine("[window] " + (window ? window.name : "a window") + " closed");
            }
        }
        open.Clear();
        open.UnionWith(nowOpen);

        string current = MainMenu.p != null && MainMenu.p.currentMenu != null ? MainMenu.p.currentMenu.menuName : null;
        if (current != menu && current != null)
        {
            Console.WriteLine("[menu] " + current);
        }
        menu = current;

        // What the speaker plays: the settings' music and sound switches, from the frame after the AudioManager
        // has read them.
        string nowAudio = "music " + (ShareResource.musicActive ? "on" : "off") + ", sound " + (ShareResource.aduioFxActive ? "on" : "off");
        if (nowAudio != audio && audioRead)
        {
            Console.WriteLine("[audio] " + nowAudio);
            audio = nowAudio;
        }
        audioRead = UnityEngine.Object.FindObjectOfType<AudioManager>() != null;

        if (GameReferee.P != null && GameReferee.P.GameRefereeIsStarted())
        {
            Battle();
        }

        var live = new HashSet<Component>();
        foreach (TMP_Text t in UnityEngine.Object.FindObjectsOfType<TMP_Text>())
        {
            Watch(t, t.text, live);
        }
        foreach (UnityEngine.UI.Text t in UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>())
        {
            Watch(t, t.text, live);
        }
        foreach (Component gone in new List<Component>(texts.Keys))
        {
            if (!live.Contains(gone))
            {
                texts.Remove(gone);
            }
        }
    }

    /// <summary>The battle's field: whose turn it is, where the last shell burst, where each tank stands once it
    /// stops, the aim curves, the power-ups and sky objects in play, the ammo the wheel has selected.</summary>
    static void Battle()
    {
        string turn = GameReferee.P.turn + (GameReferee.P.IsOwnerTurn() ? " (yours)" : "");
        if (turn != lastTurn)
        {
            Console.WriteLine("[turn] " + turn);
            lastTurn = turn;
        }
        if (GameReferee.P.lastBulletPos != lastHit)
        {
            lastHit = GameReferee.P.lastBulletPos;
            Console.WriteLine("[hit] x " + Number(lastHit.x) + ", y " + Number(lastHit.y));
        }
        foreach (TankController controller in new[] { GameReferee.P.GetLeftTank(), GameReferee.P.GetRightTank() })
        {
            Tank tank = controller.GetTank();
            if (!tank.IsMoveing() && (!tankAt.TryGetValue(tank.sessionPosition, out float x) || Mathf.Abs(x - tank.GetXPos()) > 0.5f))
            {
                tankAt[tank.sessionPosition] = tank.GetXPos();
                Console.WriteLine("[tank] " + tank.sessionPosition + " at x " + Number(tank.GetXPos()));
            }
        }
        // The aim curves: the player's own while aiming (once it has held still for a moment), and a tutorial's
        // dotted path to aim along.
        string own = FireController.P.IsWorking() || FireController.ForceShow ? Path(FireController.P.shooting) : null;
        if (own != ownPath)
        {
            ownPath = own;
            ownSince = Time.unscaledTime;
        }
        else if (own != null && own != ownPrinted && Time.unscaledTime - ownSince > 0.3f)
        {
            ownPrinted = own;
            Console.WriteLine("[aim] your path: " + own);
        }
        foreach (FireWayPreview preview in UnityEngine.Object.FindObjectsOfType<FireWayPreview>())
        {
            if (preview.shooting != null && preview.shooting != FireController.P.shooting && shownPaths.Add(preview))
            {
                Console.WriteLine("[aim] the dotted path: " + Path(preview.shooting));
            }
        }
        // The power-ups and sky objects on the field.
        var things = new List<string>();
        foreach (TankController controller in new[] { GameReferee.P.GetLeftTank(), GameReferee.P.GetRightTank() })
        {
            if (controller.GetTank().IsActiveShield()) things.Add(controller.GetTank().sessionPosition + " shield");
        }
        if (Drone.currentDrone != null) things.Add("drone");
        if (UnityEngine.Object.FindObjectOfType<AirForce>() != null) things.Add("air force");
        if (GameReferee.P.currentBalloon != null) things.Add("balloon");
        if (GameReferee.P.currentHelicopter != null) things.Add("helicopter with " + GameReferee.P.currentHelicopter.GetCurrentGift().type);
        if (GameReferee.P.gCoins.Count > 0) things.Add(GameReferee.P.gCoins.Count + " coins on the ground");
        string field = string.Join(", ", things);
        if (field != lastField)
        {
            Console.WriteLine("[field] " + (field.Length > 0 ? field : "clear"));
            lastField = field;
        }

        Slot slot = Revolver.instance != null ? Revolver.instance.GetCurrentSlot() : null;
        if (slot != lastSlot && slot != null && slot.ammo != null)
        {
            Console.WriteLine("[ammo] " + slot.ammo.ammoName);
        }
        lastSlot = slot;
    }

    static string Number(float value) => value.ToString("0.0", CultureInfo.InvariantCulture);

    /// <summary>A shell's path as its direction on screen (degrees from the right) and its power.</summary>
    static string Path(Shooting shooting) =>
        "angle " + Number(shooting.transform.eulerAngles.z) + ", power " + Number(shooting.speed / GameManager.P.maxBulletSpeed * 100f) + "%";

    static bool Under(Transform t, Transform parent)
    {
        for (; t != null; t = t.parent)
        {
            if (t == parent)
            {
                return true;
            }
        }
        return false;
    }

    static void Watch(Component c, string raw, HashSet<Component> live)
    {
        live.Add(c);
        string text = Regex.Replace(raw ?? "", "<[^>]*>", "").Trim().TrimEnd('.').Trim();
        if (!texts.TryGetValue(c, out Seen seen))
        {
            seen = new Seen { text = text, since = Time.unscaledTime };
            texts[c] = seen;
        }
        if (seen.text != text)
        {
            seen.text = text;
            seen.since = Time.unscaledTime;
            if (text.Length == 0)
            {
                seen.printed = null;
            }
        }
        // Words print at once; numbers (counters, clocks, the digits of a countdown) once they have settled.
        bool words = Regex.IsMatch(text, "[A-Za-z]") && Regex.Replace(text, "[0-9]", "") != Regex.Replace(seen.printed ?? "", "[0-9]", "");
        if (text.Length > 0 && text != seen.printed && (words || Time.unscaledTime - seen.since >= Settle))
        {
            seen.printed = text;
            string where = c.transform.parent != null ? c.transform.parent.name + "/" : "";
            Console.WriteLine("[text] " + where + c.name + ": " + text.Replace("\n", " / "));
        }
    }
}
