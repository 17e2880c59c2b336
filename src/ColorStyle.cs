using UnityEngine;

/// <summary>
/// A named color of the UI palette, looked up by name.
/// </summary>
[System.Serializable]
public class ColorStyle
{
    public string name;
    public Color color;
}
