/*
 * Builds x, y and z AnimationCurves through the PatchNode positions. Each key time is the distance
 * travelled from the first node, so a time value is a position along the path. Awake builds the
 * curves, and Refresh rebuilds them and empties the three result caches. The forward queries map a
 * time to a position, direction or side offset. The inverse queries search the curves for the time
 * nearest a point or an x value.
 */
using System.Collections.Generic;
using UnityEngine;

public class PatchCurve : MonoBehaviour
{
    public List<PatchNode> nodes;

    public bool updatePerFrame;
    public bool AutoFindChild = true;
    public bool by_x_distance;
    AnimationCurve xCurve = new AnimationCurve();
    AnimationCurve yCurve = new AnimationCurve();
    AnimationCurve zCurve = new AnimationCurve();
    public Color color = Color.white;
    float length;
    private void Awake()
    {
        Process();
    }

    public void Refresh()
    {
        Process();
    }
    void Process()
    {
        if (AutoFindChild)
        {
            if (nodes != null)
            {
                nodes.Clear();
            }
            // Node order follows GetComponentsInChildren, that is, hierarchy order.
            PatchNode[] childNodes = GetComponentsInChildren<PatchNode>();
            for (int i = 0; i < childNodes.Length; i++)
            {
                nodes.Add(childNodes[i]);
            }
        }

        // Fresh curves drop every key from the previous build.
        xCurve = new AnimationCurve();
        yCurve = new AnimationCurve();
        zCurve = new AnimationCurve();

        float currentKeyTime = 0;
        if (nodes != null)
            for (int i = 0; i < nodes.Count; i++)
            {
                var nodePos = nodes[i].transform.position;
                xCurve.AddKey(currentKeyTime, nodePos.x);
                yCurve.AddKey(currentKeyTime, nodePos.y);
                zCurve.AddKey(currentKeyTime, nodePos.z);
                if (i < nodes.Count - 1)
                {
                    // True uses only the x gap and false the full 3D distance. Nodes 0, 3 and 7 on x
                    // give key times 0, 3 and 7.
                    if (!by_x_distance)
                    {
                        currentKeyTime += Vector3.Distance(nodePos, nodes[i + 1].transform.position);
                    }
                    else
                    {
                        currentKeyTime += Mathf.Abs(nodePos.x - nodes[i + 1].transform.position.x);
                    }
                }
            }
        // Cached results depend on the old curves, so they are emptied on each rebuild.
        _NearestPoint3D_cache.Clear();
        _NearestXPoint3D_cache.Clear();
        _Pos_ToTime3D_BY_X_cache.Clear();

        // The length is the last key time, for example 7 for nodes at x 0, 3 and 7, or -1 when
        // there are no nodes.
        length = xCurve.length > 0 ? xCurve[xCurve.length - 1].time : -1;
    }

    public float GetLengthPatch()
    {
        return length;
    }

    public Vector3 TimeToPos(float time)
    {
        return new Vector3(xCurve.Evaluate(time), yCurve.Evaluate(time), zCurve.Evaluate(time));
    }

    public float TimeToXPos(float time)
    {
        return xCurve.Evaluate(time);
    }
    public Vector3 TimeToDir(float time)
    {
        var p = new Vector3(xCurve.Evaluate(time), yCurve.Evaluate(time), zCurve.Evaluate(time));
        var n1 = (new Vector3(xCurve.Evaluate(time + 0.01f), yCurve.Evaluate(time + 0.01f), zCurve.Evaluate(time + 0.01f)) - p).normalized;
        var n2 = (p - new Vector3(xCurve.Evaluate(time - 0.01f), yCurve.Evaluate(time - 0.01f), zCurve.Evaluate(time - 0.01f))).normalized;
        // Averages the forward and backward unit steps over 0.01 to give the tangent.
        return (n1 + n2).normalized;
    }

    public Vector3 TimeToSidePos(float time, float side)
    {
        var pos = TimeToPos(time);
        Vector3 v;
        // Both branches give a vector pointing back toward the start. The end branch avoids
        // sampling past length. The sign of side picks which side of the path the offset falls on.
        if (time + 0.01f < length)
        {
            v = (pos - TimeToPos(time + 0.01f)).normalized;
        }
        else
        {
            v = (TimeToPos(time - 0.01f) - pos).normalized;
        }
        var normal = Vector3.Cross(v, Vector3.up).normalized * side;
        return pos + normal;
    }

    public Vector3 NearestPos(Vector3 v)
    {
        return TimeToPos(PosToTime(v));
    }

    Dictionary<Vector3, Vector3> _NearestPoint3D_cache = new Dictionary<Vector3, Vector3>(200);
    public Vector3 NearestPoint3D(Vector3 v)
    {
        Vector3 ret;
        if (_NearestPoint3D_cache.TryGetValue(v, out ret))
        {
            return ret;
        }
        ret = (TimeToPos(PosToTime3D(v)));
        _NearestPoint3D_cache.Add(v, ret);
        // Once the cache passes 200 entries it is emptied whole, not trimmed. Keys are exact
        // Vector3 values.
        if(_NearestPoint3D_cache.Count>200)
        {
            _NearestPoint3D_cache.Clear();
        }
        return ret;
    }

    Dictionary<float, Vector3> _NearestXPoint3D_cache = new Dictionary<float, Vector3>(200);
    public Vector3 NearestXPoint3D(float x)
    {
        Vector3 ret;
        if (_NearestXPoint3D_cache.TryGetValue(x, out ret))
        {
            return ret;
        }
        ret = (TimeToPos(XToTime3D(x)));
        _NearestXPoint3D_cache.Add(x, ret);
        if (_NearestXPoint3D_cache.Count > 200)
        {
            _NearestXPoint3D_cache.Clear();
        }
        return ret;
    }
    public Vector3 GetMidPoint()
    {
        double x = 0, y = 0, z = 0;
        int max_v = 10;
        // Averages curve points sampled every tenth of the length from the start, excluding the
        // end point itself.
        for (float t = 0; t < 1; t += 1f / max_v)
        {

            var p = TimeToPos(t * length);
            x += p.x;
            y += p.y;
            z += p.z;
        }
        return new Vector3((float)x / max_v, (float)y / max_v, (float)z / max_v);

    }



    /// <summary>
    /// Bisects on x alone, so the curve's x must increase with time. It stops once the interval is
    /// narrower than 0.1 and returns the upper bound. For length 7, seven halvings bring the
    /// interval to about 0.055.
    /// </summary>
    public float PosToTime(Vector3 v)
    {
        float min = 0;
        float max = length;
        while (Mathf.Abs(min - max) >= 0.1f)
        {
            float mean = (min + max) / 2;
            if (v.x < xCurve.Evaluate(mean))
            {
                max = mean;
            }
            else
            {
                min = mean;
            }
        }
        return max;
    }

    /// <summary>
    /// Coarse-to-fine search. It samples 3 points per interval, keeps the nearest point found so
    /// far, then narrows to ±one step around it. For length 9 the first round tries 0, 3 and 6; a
    /// best at 3 makes the next range 1–5 with samples 1, 2.33 and 3.67.
    /// </summary>
    public float PosToTime3D(Vector3 v)
    {
        float min = 0;
        float max = length;
        float bestTime = 10000;
        float bestDistance = 10000;
        int jump_v = 3;
        do
        {
            float jump_t = (max - min) / jump_v;
            for (float t = min; t < max; t += jump_t)
            {
                var s = Vector3.Distance(v, new Vector3(xCurve.Evaluate(t), yCurve.Evaluate(t), zCurve.Evaluate(t)));
                if (s < bestDistance)
                {
                    bestDistance = s;
                    bestTime = t;
                }
            }
            min = bestTime - jump_t;
            max = bestTime + jump_t;
        }
        while (Mathf.Abs(min - max) >= 0.1f);

        return bestTime;
    }
    /// <summary>
    /// Caches results of Pos_ToTime3D_BY_X by exact x value.
    /// </summary>
    Dictionary<float, float> _Pos_ToTime3D_BY_X_cache = new Dictionary<float, float>(200);
    /// <summary>
    /// get time by nearest x point
    /// oder search
    /// </summary>
    /// <param name="x"></param>
    /// <returns></returns>
    public float Pos_ToTime3D_BY_X(float x)
    {
        float ret;
        if (_Pos_ToTime3D_BY_X_cache.TryGetValue(x, out ret))
        {
            return ret;
        }
        float min = 0;
        float max = length;
        float bestTime = 10000;
        float bestDistance = 10000;
        int jump_v = 3;
        do
        {
            float jump_t = (max - min) / jump_v;
            // The <= also samples the end of each range. It compares only the x distance.
            for (float t = min; t <=max; t += jump_t)
            {
                var s = Mathf.Abs(x - TimeToPos(t).x);
                if (s < bestDistance)
                {
                    bestDistance = s;
                    bestTime = t;
                }
                // A curve of length 0 (one node) steps by 0: its one sample is all there is.
                if (jump_t == 0)
                {
                    break;
                }
            }
            min = bestTime - jump_t;
            max = bestTime + jump_t;
        }
        while (Mathf.Abs(min - max) >= 0.1f);
        // Returns the middle of the final range, which is bestTime.
        ret= ((min + max) / 2);
        // The cache is emptied before adding, so it holds at most 201 entries.
        if(_Pos_ToTime3D_BY_X_cache.Count>200)
        {
            _Pos_ToTime3D_BY_X_cache.Clear();
        }
        _Pos_ToTime3D_BY_X_cache.Add(x, ret);
        return ret;
    }

    ///<summary>
    ///find time by max size jump_v
    /// </summary>
    /// <param name="x"></param>
    /// <returns></returns>
    public float XToTime3D(float x)
    {
        float min = 0;
        float max = length;
        float bestTime = 10000;
        float bestDistance = 10000;
        int jump_v = 4;
        do
        {
            float jump_t = (max - min) / jump_v;
            for (float t = min; t < max; t += jump_t)
            {
                var s = Mathf.Abs(x - TimeToPos(t).x);
                if (s < bestDistance)
                {
                    bestDistance = s;
                    bestTime = t;
                }
            }
            min = bestTime - jump_t;
            max = bestTime + jump_t;
        }
        while (Mathf.Abs(min - max) >= 0.1f );
        return ((min + max) / 2);
    }
}
