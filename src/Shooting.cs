using UnityEngine;

/// <summary>
/// Computes a shell path from the barrel pose cached each LateUpdate, so queries made later in the
/// frame use a stable pose.
/// </summary>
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
        // Central difference where possible; near zero it steps forward only, to avoid sampling
        // negative time.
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
    /// <summary>
    /// Bisection on time over 0 to 20, assuming the shell starts above the curve and ends below it.
    /// It stops once within 0.01 in y or after 1000 steps; if the path never crosses, it returns
    /// whichever end it converged toward.
    /// </summary>
    public float GetHitTime_ToPath(PatchCurve curve) {
        float time = -1;

        Vector3 p0;
        Vector3 p1;
        float a = 0;
        float b = 20;
        int safeChecker = 1000;
        float time3;
        do {
            time3 = (a + b) / 2f;
            p0 = TimeToPos(time3);
            p1 = curve.TimeToPos(curve.PosToTime(p0));
            if (p0.y - p1.y > 0) {
                a = time3;
            } else {
                b = time3;
            }
            safeChecker--;
        } while (Mathf.Abs(p0.y - p1.y) >= 0.01f && safeChecker > 0);
        time = time3;
        return time;
    }
    /// <summary>
    /// Coarse to fine search over time 0 to 10: sample 6 steps, then narrow to plus or minus two
    /// steps around the best one. It stops at a width of 0.002 or after 13 passes.
    /// </summary>
    public float GetNearTimeFromPos(Vector3 v) {
        float a = 0;
        float b = 10;
        float lastTime = 10000;
        float bNear = 10000;
        int derm = 6;
        int safeCS = 0;
        do {
            float der = (b - a) / derm;
            for (float i = a; i < b; i += der) {
                float tNear = Vector3.Distance(v, TimeToPos(i));
                if (tNear < bNear) {
                    bNear = tNear;
                    lastTime = i;
                }
            }
            a = lastTime - der * 2;
            b = lastTime + der * 2;
            safeCS++;
            if (safeCS > 12) break;
        } while (Mathf.Abs(a - b) >= 0.002f);
        return (a + b) / 2f;
    }

    /// <summary>
    /// Samples every 0.2 s up to 10 s for the peak, then refines around it with quarter steps,
    /// narrowing each pass.
    /// </summary>
    public Vector3 GetHighestPos() {
        Vector3 highPos = Vector3.down * 10000;
        float timeT = 10000;
        for (float i = 0; i < 10; i += 0.2f) {
            Vector3 p = TimeToPos(i);
            if (highPos.y < p.y) {
                highPos = p;
                timeT = i;
            }
        }
        float a = timeT - 1;
        float b = timeT + 1;
        float der = (b - a) / 4;
        int safeCS = 0;

        do {
            for (float i = a; i < b; i += der) {
                Vector3 p = TimeToPos(i);
                if (highPos.y < p.y) {
                    highPos = p;
                    timeT = i;
                }
            }
            a = timeT - der;
            b = timeT + der;
            der = (b - a) / 4;
            safeCS++;
            if (safeCS > 12) break;
        } while (Mathf.Abs(a - b) >= 0.001f);

        return highPos;
    }
    static Vector3 AlgoritmBase(Vector3 from, Vector3 dir, float speed, float offset, float time) {
        Vector3 result = from;
        // Launch distance grows with sqrt(speed*50)*time; for example speed 2 gives 10 units per
        // second, plus the fixed offset along the barrel.
        result += dir * (Mathf.Pow(speed * 50, 0.5f) * time + offset);
        // Drop is 12*t^2, so after 1 s the shell is 12 units lower.
        result.y -= Mathf.Pow(time, 2) * 12f;
        return result;
    }
}
public class ShootingHitPoint {
    public Vector3 point;
    public float time;
}
