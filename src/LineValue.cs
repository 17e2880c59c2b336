using System.Collections.Generic;

/// <summary>
/// A curve the server sends as (time, value) keys: Evalulate is piecewise-linear between the keys
/// sorted by time and holds the first or last value outside them; with no key it gives 0.
/// </summary>
public class LineValue
{
    private List<float> times = new List<float>();
    private List<float> values = new List<float>();

    public void AddValue(float time, float value)
    {
        int index = times.Count;
        while (index > 0 && times[index - 1] > time)
        {
            index--;
        }
        times.Insert(index, time);
        values.Insert(index, value);
    }

    public float Evalulate(float time)
    {
        int count = times.Count;
        if (count == 0)
            return 0;
        if (time <= times[0])
            return values[0];
        if (time >= times[count - 1])
            return values[count - 1];

        int i = 1;
        while (times[i] < time)
        {
            i++;
        }
        float span = times[i] - times[i - 1];
        if (span <= 0)
            return values[i];
        float t = (time - times[i - 1]) / span;
        return values[i - 1] + (values[i] - values[i - 1]) * t;
    }
}
