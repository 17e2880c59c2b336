/*
 * Four serializable wrappers that keep an int, double, long or float only as a string in the
 * public valuebase64 field. Writing converts the number to text and passes it through
 * SString.ToBase64. Reading passes valuebase64 through SString.GetFromBase64 with "0" as the
 * fallback and parses the result. The four classes follow the same steps and differ only in the
 * numeric type.
 */
using UnityEngine;

[System.Serializable]
public class SInt : PropertyAttribute
{
    public string valuebase64;

    public SInt()
    {
    }

    public int value
    {
        // If decoding or parsing throws, the stored text is reset by assigning 0 and that value is
        // returned, so a corrupt or missing string reads as 0.
        get
        {
            try
            {
                return int.Parse(SString.GetFromBase64(valuebase64, "0"));
            }
            catch
            {
                this.value = 0;

                return value;
            }
        }
        set
        {
            // Any exception while encoding falls back to storing 0.
            try
            {
                valuebase64 = SString.ToBase64(value.ToString());
            }
            catch
            {
                this.value = 0;
            }
        }
    }
}

[System.Serializable]
public class SDouble : PropertyAttribute
{
    public string valuebase64;

    public SDouble()
    {
    }

    public double value
    {
        // Same read path as SInt, parsed with double.Parse.
        get
        {
            try
            {
                return double.Parse(SString.GetFromBase64(valuebase64, "0"));
            }
            catch
            {
                this.value = 0;

                return value;
            }
        }
        set
        {
            try
            {
                valuebase64 = SString.ToBase64(value.ToString());
            }
            catch
            {
                this.value = 0;
            }
        }
    }
}

[System.Serializable]
public class SLong : PropertyAttribute
{
    public string valuebase64;

    public SLong()
    {
    }

    public long value
    {
        // Same read path as SInt, parsed with long.Parse.
        get
        {
            try
            {
                return long.Parse(SString.GetFromBase64(valuebase64, "0"));
            }
            catch
            {
                this.value = 0;

                return value;
            }
        }
        set
        {
            try
            {
                valuebase64 = SString.ToBase64(value.ToString());
            }
            catch
            {
                this.value = 0;
            }
        }
    }
}

[System.Serializable]
public class SFloat : PropertyAttribute
{
    public string valuebase64;

    public SFloat()
    {
    }

    public float value
    {
        // Same read path as SInt, parsed with float.Parse.
        get
        {
            try
            {
                return float.Parse(SString.GetFromBase64(valuebase64, "0"));
            }
            catch
            {
                this.value = 0;

                return value;
            }
        }
        set
        {
            try
            {
                valuebase64 = SString.ToBase64(value.ToString());
            }
            catch
            {
                this.value = 0;
            }
        }
    }
}
