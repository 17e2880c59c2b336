/*
 * Keeps a static list of on-screen log entries, each holding text, a color and a lifetime in
 * seconds. AddLog creates a host object with this component if none exists. Update counts every
 * entry down each frame and drops it once its time goes below zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class LogScreen : MonoBehaviour {
    static LogScreen P;
    public bool showLog = true;
    public GUISkin skine;
    void Awake() {
        P = this;
    }
    /// <summary>
    /// Static, so entries stay shared no matter which instance runs Update.
    /// </summary>
    static List<LogScreenClass> logs = new List<LogScreenClass>();
    // Update is called once per frame
    void Update() {

        foreach (LogScreenClass item in logs) {
            item.duration -= Time.deltaTime;
        }
        logs.RemoveAll(i => i.duration < 0);
    }
    void OnGUI() {

    }
    public static void AddLog(object obj) {
        // Defaults are white text shown for 8 seconds.
        AddLog(obj, Color.white);
    }
    public static void AddLog(object obj, Color color) {
        AddLog(obj, color, 8);
    }
    public static void AddLog(object obj, Color color, float duration) {
        if (P == null) {
            GameObject host = new GameObject("LOG_SCREEN", typeof(LogScreen));
            P = host.GetComponent<LogScreen>();
            P.showLog = true;
        }

        LogScreenClass entry = new LogScreenClass();
        entry.color = color;
        entry.duration = duration;
        if (obj == null)
            entry.str = "Null refrence";
        else
            entry.str = obj.ToString();
        // The newest entry goes to the front of the list.
        logs.Insert(0, entry);
    }
    static Predicate<LogScreenClass> pp;
}
public class LogScreenClass {
    public Color color;
    public float duration;
    public string str;
}
