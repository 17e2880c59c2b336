using System;
using System.Text;

/// <summary>
/// String kept as base64 of its UTF-8 bytes; SInt, SLong, SFloat and SDouble store their text
/// through it.
/// </summary>
[System.Serializable]
public class SString
{
    public string valuebase64;

    public string value
    {
        get
        {
            // Null stays null; an empty string reads back as empty.
            if (valuebase64 == null)
                return null;
            return GetFromBase64(valuebase64, "");
        }
        set
        {
            valuebase64 = ToBase64(value);
        }
    }

    public static string ToBase64(string text)
    {
        if (text == null)
            return null;
        return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
    }

    /// <summary>
    /// A null, empty or undecodable input gives def.
    /// </summary>
    public static string GetFromBase64(string base64, string def)
    {
        if (string.IsNullOrEmpty(base64))
            return def;
        try
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(base64));
        }
        catch (FormatException)
        {
            return def;
        }
    }
}
