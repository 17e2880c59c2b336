/*
 * Serializable theme data; TankColor.ChangeTheme applies its hues and color weight.
 */
using UnityEngine;

[System.Serializable]
public class TankTheme
{
    public int id;
    public Sprite icon;
    public float hue1;
    public float hue2;
    public bool visible = true;
    public float colorWeight = 1;
}
