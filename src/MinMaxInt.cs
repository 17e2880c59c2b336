/*
 * Inclusive integer range, serializable so Unity stores it with components.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;

[System.Serializable]
public struct MinMaxInt
{
    public int min;
    public int max;
    public MinMaxInt(int min, int max)
    {
        this.min = min;
        this.max = max;
    }
    /// <summary>
    /// With min 2 and max 5, both 2 and 5 pass, while 6 fails.
    /// </summary>
    public bool IsInRange(int value)
    {
        if (value >= min && value <= max)
            return true;

        return false;
    }
}
