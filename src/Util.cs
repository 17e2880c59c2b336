using System.Collections;
using UnityEngine;

/// <summary>
/// Battle helpers: waits counted in physics steps, damped springs advanced once per call by
/// Time.deltaTime, a fresh random seed and the camera's view size.
/// </summary>
public static class Util
{
    /// <summary>
    /// Waits whole physics steps until the given seconds of fixed time have passed, so game waits
    /// follow the simulation and not the frame rate; zero or less returns at once.
    /// </summary>
    public static IEnumerator FIXED_WAIT(float seconds)
    {
        float passed = 0;
        while (passed < seconds)
        {
            yield return new WaitForFixedUpdate();
            passed += Time.fixedDeltaTime;
        }
    }

    /// <summary>
    /// One step of a damped spring: velocity is pulled toward spring * (target - current) at the
    /// rate damp, so acceleration is damp * (spring * (target - current) - velocity).
    /// The step is solved implicitly, so it settles on the target for any step length. velocity
    /// keeps the motion between calls; set it to 0 to stop the spring.
    /// </summary>
    public static float Spring(float current, float target, ref float velocity, float damp, float spring)
    {
        velocity = StepVelocity(velocity, target - current, damp, spring);
        return current + velocity * Time.deltaTime;
    }

    /// <summary>
    /// Same as Spring for an angle in degrees: it takes the short way round, so 350 springs to 10
    /// through 0.
    /// </summary>
    public static float SpringAngle(float current, float target, ref float velocity, float damp, float spring)
    {
        velocity = StepVelocity(velocity, Mathf.DeltaAngle(current, target), damp, spring);
        return current + velocity * Time.deltaTime;
    }

    public static Vector3 SpringPosition(Vector3 current, Vector3 target, ref Vector3 velocity, float damp, float spring)
    {
        Vector3 error = target - current;
        velocity.x = StepVelocity(velocity.x, error.x, damp, spring);
        velocity.y = StepVelocity(velocity.y, error.y, damp, spring);
        velocity.z = StepVelocity(velocity.z, error.z, damp, spring);
        return current + velocity * Time.deltaTime;
    }

    /// <summary>
    /// Euler angles in degrees, each axis springing the short way round.
    /// </summary>
    public static Vector3 SpringRotation(Vector3 current, Vector3 target, ref Vector3 velocity, float damp, float spring)
    {
        return new Vector3(
            SpringAngle(current.x, target.x, ref velocity.x, damp, spring),
            SpringAngle(current.y, target.y, ref velocity.y, damp, spring),
            SpringAngle(current.z, target.z, ref velocity.z, damp, spring));
    }

    /// <summary>
    /// velocity is an angular velocity in degrees per second around its own direction (world
    /// axes). The error is the shortest rotation from current to target as axis times angle.
    /// </summary>
    public static Quaternion SpringRotation(Quaternion current, Quaternion target, ref Vector3 velocity, float damp, float spring)
    {
        Quaternion delta = target * Quaternion.Inverse(current);
        // q and -q are the same rotation; the one with w >= 0 is the short way.
        if (delta.w < 0)
        {
            delta = new Quaternion(-delta.x, -delta.y, -delta.z, -delta.w);
        }

        Vector3 error = Vector3.zero;
        float sinHalf = Mathf.Sqrt(delta.x * delta.x + delta.y * delta.y + delta.z * delta.z);
        if (sinHalf > 0.000001f)
        {
            float angle = 2f * Mathf.Atan2(sinHalf, delta.w) * Mathf.Rad2Deg;
            error = new Vector3(delta.x, delta.y, delta.z) * (angle / sinHalf);
        }

        velocity.x = StepVelocity(velocity.x, error.x, damp, spring);
        velocity.y = StepVelocity(velocity.y, error.y, damp, spring);
        velocity.z = StepVelocity(velocity.z, error.z, damp, spring);

        float step = velocity.magnitude * Time.deltaTime;
        if (step <= 0)
        {
            return current;
        }
        return Quaternion.Normalize(Quaternion.AngleAxis(step, velocity / velocity.magnitude) * current);
    }

    /// <summary>
    /// Reseeds Random from a fresh value, so picks made after a fixed seed (match seed, scripted
    /// shots) no longer repeat.
    /// </summary>
    public static void Randomize()
    {
        Random.InitState(System.Guid.NewGuid().GetHashCode());
    }

    /// <summary>
    /// Width (x) and height (y) in world units of what the camera sees on a plane the given
    /// distance in front of it.
    /// </summary>
    public static Vector3 GetCameraWorldSize(Camera cam, float distance)
    {
        Vector3 bottomLeft = cam.ScreenToWorldPoint(new Vector3(0, 0, distance));
        Vector3 topRight = cam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, distance));
        return new Vector3(Mathf.Abs(topRight.x - bottomLeft.x), Mathf.Abs(topRight.y - bottomLeft.y), 0);
    }

    /// <summary>
    /// Implicit (backward Euler) velocity update for one axis: stable for any Time.deltaTime.
    /// </summary>
    static float StepVelocity(float velocity, float error, float damp, float spring)
    {
        float dt = Time.deltaTime;
        return (velocity + damp * spring * error * dt) / (1f + damp * dt + damp * spring * dt * dt);
    }
}
