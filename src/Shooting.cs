/*
 * Predicts a shot's path with a closed-form formula from a cached launch position and right
 * vector, and searches that path for ground hits, nearest points and the apex. LateUpdate and the
 * setters copy transform data into fields, and every prediction reads those fields rather than the
 * transform. TimeToPos is the single formula that all searches sample, by bisection or
 * coarse-to-fine scans over time.
 */
using UnityEngine;

public class Shooting : MonoBehaviour {
    public float simulationTime = 4;
    public float mass;
    public float speed;
    public float offset;
    public float airFriction = 0.1f;

    Vector3 position;
    Quaternion rotation;
    Vector3 right;

    public void LateUpdate() {
        right = transform.right;
        position = transform.position;
        rotation = transform.rotation;
    }
    /// <summary>
    /// Returns the value cached by the last LateUpdate or setter call.
    /// </summary>
    public Quaternion GetThreadRotation() {
        return rotation;
    }
    public Vector3 GetThreadPosition() {
        return position;
    }
    public Vector3 GetThreadRight() {
        return right;
    }
    public void SetLocalRotation(Quaternion rot) {
        transform.localRotation = rot;

        right = transform.right;
        position = transform.position;
        rotation = transform.rotation;
    }
    public void SetPosition(Vector3 pos) {
        transform.position = pos;

        position = transform.position;
        rotation = transform.rotation;
    }
    public void SetRotation(Quaternion rot) {
        transform.rotation = rot;
        rotation = rot;

        position = transform.position;
        rotation = transform.rotation;
        right = transform.right;
    }
    public Vector3 TimeToPos(float time) {
        return AlgoritmBase(position, right, speed, offset, time);
    }
    public Vector3 TimeToDir(float time) {
        // Uses a central difference of ±0.01 when possible, and a forward difference near zero so
        // no time below 0 is sampled.
        if (time >= 0.01f) {
            return (
                TimeToPos(time + 0.01f) - TimeToPos(time - 0.01f)
                ).normalized;
        } else {
            return (
                TimeToPos(time + 0.01f) - TimeToPos(time)
                ).normalized;
        }
    }

    public ShootingHitPoint GetHitPoint() {
        float time = GetHitTime_ToGround();
        // Null only when the bisection returns a time that is not above zero.
        if (time > 0) {
            return new ShootingHitPoint() { point = TimeToPos(time), time = time };
        }
        return null;
    }
    public Vector3 GetNearestHitPoint(Vector3 point) {
        float t = GetNearTimeFromPos(point);
        return TimeToPos(t);
    }
    public float GetHitTime_ToGround() {
        return GetHitTime_ToPath(GameManager.P.mainWay);
    }
    public float GetHitTime_ToMount() {
        return GetHitTime_ToPath(GameManager.P.mountColliderWay);
    }
    public float GetHitTime_ToPath(PatchCurve curve) {
        Vector3 shellPos;
        Vector3 curvePos;
        float minTime = 0;
        // Bisection over 0 to 20 expects the shell above the curve at the start and below it at
        // the end. It stops when the height gap is under 0.01 or after 1000 halvings, and returns
        // the last midpoint either way.
        float maxTime = 20;
        int safeChecker = 1000;
        float midTime;
        do {
            midTime = (minTime + maxTime) / 2f;
            shellPos = TimeToPos(midTime);
            curvePos = curve.TimeToPos(curve.PosToTime(shellPos));
            // A shell still above the curve hits later, so the lower bound moves up.
            if (shellPos.y - curvePos.y > 0) {
                minTime = midTime;
            } else {
                maxTime = midTime;
            }
            safeChecker--;
        } while (Mathf.Abs(shellPos.y - curvePos.y) >= 0.01f && safeChecker > 0);
        return midTime;
    }
    public float GetNearTimeFromPos(Vector3 point) {
        float minTime = 0;
        float maxTime = 10;
        float bestTime = 10000;
        float bestDistance = 10000;
        int steps = 6;
        int passes = 0;
        do {
            // Each pass scans six steps, then narrows to two steps either side of the best time,
            // so the window shrinks to two thirds. From 10, reaching 0.002 would take about 21
            // passes, so the 13-pass limit ends the loop with a window of about 0.05.
            float step = (maxTime - minTime) / steps;
            for (float i = minTime; i < maxTime; i += step) {
                float distance = Vector3.Distance(point, TimeToPos(i));
                if (distance < bestDistance) {
                    bestDistance = distance;
                    bestTime = i;
                }
            }
            minTime = bestTime - step * 2;
            maxTime = bestTime + step * 2;
            passes++;
            if (passes > 12) break;
        } while (Mathf.Abs(minTime - maxTime) >= 0.002f);
        return (minTime + maxTime) / 2f;
    }

    /// <summary>
    /// A coarse scan from 0 to 10 in 0.2 steps finds the rough apex, then each pass halves a window
    /// around it. Starting at width 2, the window falls below 0.001 after 11 passes, inside the
    /// 13-pass limit.
    /// </summary>
    public Vector3 GetHighestPos() {
        Vector3 highPos = Vector3.down * 10000;
        float highTime = 10000;
        for (float i = 0; i < 10; i += 0.2f) {
            Vector3 p = TimeToPos(i);
            if (highPos.y < p.y) {
                highPos = p;
                highTime = i;
            }
        }
        float minTime = highTime - 1;
        float maxTime = highTime + 1;
        float step = (maxTime - minTime) / 4;
        int passes = 0;

        do {
            for (float i = minTime; i < maxTime; i += step) {
                Vector3 p = TimeToPos(i);
                if (highPos.y < p.y) {
                    highPos = p;
                    highTime = i;
                }
            }
            minTime = highTime - step;
            maxTime = highTime + step;
            step = (maxTime - minTime) / 4;
            passes++;
            if (passes > 12) break;
        } while (Mathf.Abs(minTime - maxTime) >= 0.001f);

        return highPos;
    }
    /// <summary>
    /// Position is from + dir * (sqrt(50 * speed) * t + offset), with y lowered by 12t²; speed 2
    /// moves 10 units per unit of time along dir.
    /// </summary>
    static Vector3 AlgoritmBase(Vector3 from, Vector3 dir, float speed, float offset, float time) {
        Vector3 result = from;
        result += dir * (Mathf.Pow(speed * 50, 0.5f) * time + offset);
        result.y -= Mathf.Pow(time, 2) * 12f;
        return result;
    }
}
public class ShootingHitPoint {
    public Vector3 point;
    public float time;
}
