/*
 * Serializable key and SString value pair for one online preference entry.
 */
using UnityEngine;

[System.Serializable]
public class OnlinePrefs
{
    public string key;

    public SString value = new SString();
}
