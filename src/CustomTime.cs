/*
 * Serializable days, hours, minutes and seconds value. It can be built from a total second count,
 * turned back into one, or formatted for display.
 */
using UnityEngine;

[System.Serializable]
public class CustomTime
{
    public int d;
    public int h;
    public int m;
    public int s;

    public CustomTime(int days = 0, int hours = 0, int minutes = 0, int seconds = 0)
    {
        this.d = days;
        this.h = hours;
        this.m = minutes;
        this.s = seconds;
    }

    /// <summary>
    /// Splits a second count: 90061 gives 1 day, 1 hour, 1 minute and 1 second. Fractions of a
    /// second are truncated.
    /// </summary>
    public CustomTime(double totalSec)
    {
        this.s = (int)(totalSec % 60);
        this.m = (int)((totalSec / 60f) % 60f);
        this.d = (int)(totalSec / (60f * 60f * 24f));
        this.h = ((int)totalSec % (60 * 60 * 24) / 3600);
    }

    /// <summary>
    /// Leading zero units are dropped and the seconds are padded to two digits, so 90061 seconds
    /// prints d1:h1:1:01 and 5 seconds prints 05.
    /// </summary>
    public override string ToString()
    {
        string txt = "";
        if (d > 0)
        {
            txt += "d" + d + ":";
        }
        if (h > 0 || d > 0)
        {
            txt += "h" + h + ":";
        }
        if (m > 0 || h > 0 || d > 0)
        {
            txt += "" + m + ":";
        }

        txt += "" + s.ToString("00");
        return txt;
    }

    /// <summary>
    /// Shows only minutes and padded seconds, leaving out days and hours.
    /// </summary>
    public string ToShortString()
    {
        return m.ToString("0") + ":" + s.ToString("00");
    }

    public double TotalSecondes()
    {
        return (d * 24 * 60 * 60) + (h * 60 * 60) + (m * 60) + s;
    }
}
