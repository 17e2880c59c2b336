/*
 * Maps a platform name to its icon from ShareResource.
 */
using UnityEngine;

public class Platform
{
    private string platform;

    public Platform()
    {
    }

    public Platform(string platform)
    {
        this.platform = platform;
    }

    public static Platform CurrentPlatform()
    {
        return new Platform();
    }

    /// <summary>
    /// Matching is exact and case-sensitive against Android, Ios and Pc. Any other name, including
    /// the null left by the parameterless constructor, returns null.
    /// </summary>
    public Sprite GetSprite()
    {
        Sprite sprite = null;
        switch (platform)
        {
            case "Android":
                sprite = ShareResource.instance.androidIcon;
                break;

            case "Ios":
                sprite = ShareResource.instance.iosIcon;
                break;

            case "Pc":
                sprite = ShareResource.instance.pcIcon;
                break;
        }

        return sprite;
    }
}
