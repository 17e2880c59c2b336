/*
 * Simulates a point body that falls under gravity, bounces off GameManager's ground and mount
 * curves, and pushes apart from other instances in the static registry. FixedUpdate works on the
 * bottom of the sphere. It applies the pending collision push, adds gravity to force and moves by
 * force. It then clamps to each enabled curve, reflecting force about the curve normal, and sums
 * pushes from overlapping points for the next step. The stored velocity is last position minus
 * current, pointing against the motion.
 */
using UnityEngine;
using System.Collections.Generic;

public class PointPhysics : MonoBehaviour {
    public float radius = 0.1f;
    public float bounce = 0.8f;
    public float gravityEffect = 1;
    public bool hitToGround;
    public bool hitToMount;
    public bool selfCollition;
    public System.Action<Vector3> onHitAction;
    [Range(0, 1)]
    public float otherParam = 1;
    public Vector3 force;
    public float fractionI = 1;
    bool onMountHit;
    bool onGroundHit;
    /// <summary>
    /// Instances add themselves in Awake and remove themselves in OnDestroy.
    /// </summary>
    public static List<PointPhysics> points = new List<PointPhysics>();
    Vector3 velocity;
    void Awake() {
        points.Add(this);
    }
    void OnDestroy() {
        points.Remove(this);
    }
    void Start() {
        lastPos = transform.position;
    }
    /// <summary>
    /// Resetting both stored positions stops the next step from treating the jump as motion; v is
    /// returned by GetVelocity only until the next FixedUpdate overwrites it.
    /// </summary>
    public void MoveTo(Vector3 pos, Vector3 v) {
        transform.position = pos;
        myPos = pos;
        lastPos = pos;
        velocity = v;
    }
    public void AddForce(Vector3 force) {
        this.force += force;
    }
    Vector3 lastPos;
    Vector3 myPos;
    Vector3 collisionPush;
    void FixedUpdate() {
        Vector3 dir = Vector3.down;
        myPos = transform.position - Vector3.up * radius;
        myPos += collisionPush;
        // A nonzero push takes over most of the force: the Lerp keeps only 10% of the old value.
        if (collisionPush.magnitude > 0.00001f){
            force = Vector3.Lerp(force, collisionPush, 0.9f);
        }
        collisionPush = Vector3.zero;
            // Force builds up by gravityEffect each step and is used as displacement per second.
            force += dir * gravityEffect * 1;
        myPos += force * Time.fixedDeltaTime;
        if (hitToMount && GameManager.P.mountColliderWay) {
            // The curve is sampled at the point's x; contact means the curve lies above the bottom
            // of the point.
            float t = GameManager.P.mountColliderWay.Pos_ToTime3D_BY_X(transform.position.x);
            Vector3 p = GameManager.P.mountColliderWay.TimeToPos(t);
            if (p.y > myPos.y) {
                Vector3 n = -Vector3.Cross(GameManager.P.mountColliderWay.TimeToDir(t),
                    Vector3.forward);
                // Normals whose up component exceeds otherParam are snapped straight up; a unit
                // normal is never snapped when otherParam is 1.
                if (Vector3.Dot(n, Vector3.up) > otherParam) {
                    n = Vector3.up;
                }
                myPos.y = p.y;
                velocity = Vector3.zero;
                Vector3 f = Vector3.Reflect(force, n);
                // Example: a reflected force of (2, 4) with bounce 0.8 and fractionI 1 becomes
                // (1.6, 3.2); z is zeroed.
                force = new Vector3(f.x * fractionI * bounce,
                         f.y * bounce, 0); //reflect
                // onMountHit fires the callback once per contact and is cleared only after the point
                // leaves the curve.
                if (!onMountHit && onHitAction != null) {
                    onMountHit = true;
                    onHitAction(force);
                }
            } else {
                onMountHit = false;
            }
        }
        if (hitToGround && GameManager.P.mainWay) {
            float t = GameManager.P.mainWay.Pos_ToTime3D_BY_X(transform.position.x);
            Vector3 p = GameManager.P.mainWay.TimeToPos(t);
            if (p.y > myPos.y) {
                Vector3 n = -Vector3.Cross(GameManager.P.mainWay.TimeToDir(t), Vector3.forward);
                if (Vector3.Dot(n, Vector3.up) > otherParam) {
                    n = Vector3.up;
                }
                myPos.y = p.y;
                velocity = Vector3.zero;
                Vector3 f = Vector3.Reflect(force, n);
                force = new Vector3(f.x * fractionI * bounce,
                         f.y * bounce, 0); //reflect
                // Same once-per-contact flag as the mount check, cleared when the point is above
                // the ground.
                if (!onGroundHit && onHitAction != null) {
                    onGroundHit = true;
                    onHitAction(force);
                }
            } else {
                onGroundHit = false;
            }
        }
        if (selfCollition) {
            foreach (PointPhysics other in points) {
                if (other != this &&
                    selfCollition && other.selfCollition) {
                    Vector3 d = other.myPos - myPos;
                    float len = d.magnitude;
                    float gap = len - (radius + other.radius);
                    // Only exactly matching positions reach this: length 0 makes -gap equal the
                    // radius sum, so a tiny random nudge separates the points.
                    if (-gap == radius + other.radius) {
                        collisionPush += new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0) * 0.001f;
                    } else {
                        if (gap > 0) continue;
                        // A negative gap makes push point away from the other point. This one
                        // takes 80% and the other 20% in the opposite direction, both applied on
                        // the next FixedUpdate.
                        Vector3 push = d.normalized * gap;
                        other.collisionPush -= push * 0.2f;
                        collisionPush += push * 0.8f;
                    }
                }
            }
        }
        velocity = lastPos - myPos;
        lastPos = myPos;
        // The transform holds the center, one radius above the simulated bottom point.
        transform.position = myPos + Vector3.up * radius;
    }
    public Vector3 GetVelocity() {
        return velocity;
    }
}
