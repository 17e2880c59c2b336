using UnityEngine;

/// <summary>
/// A sprite with the name it is looked up by.
/// </summary>
[System.Serializable]
public class ResurceSprite
{
    public string name;
    public Sprite sprite;
}
