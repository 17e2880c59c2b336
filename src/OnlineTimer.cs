/*
 * Keyed countdown of time seconds whose elapsed part is measured against GameNetwork.timer.
 */
using System;
using UnityEngine;

[System.Serializable]
public class OnlineTimer
{
    public string key;

    private double _tValue, _tStart;

    public double time;

    /// <summary>
    /// Setting records the value and the current timer; reading adds the time passed since then.
    /// Setting 10 at timer 100 reads 40 at timer 130.
    /// </summary>
    public double elapseTime
    {
        get
        {
            return GameNetwork.timer - this._tStart + this._tValue;
        }
        set
        {
            this._tValue = value;
            this._tStart = GameNetwork.timer;
        }
    }

    public void Reset()
    {
        Reset(time);
    }

    /// <summary>
    /// Leaves this object's fields untouched and forwards the key and duration to
    /// GameNetwork.AddOrUpdateOnlineTimer.
    /// </summary>
    public void Reset(double newTime)
    {
        GameNetwork.AddOrUpdateOnlineTimer(key, newTime);
    }

    public bool IsDone()
    {
        // Done once elapsed time reaches time; the remaining span can go negative.
        return RemainSpan().TotalSeconds <= 0;
    }

    public CustomTime RemainTime()
    {
        return new CustomTime(time - elapseTime);
    }

    public TimeSpan RemainSpan()
    {
        return TimeSpan.FromSeconds(time - elapseTime);
    }

    public override string ToString()
    {
        return time.ToString();
    }
}
