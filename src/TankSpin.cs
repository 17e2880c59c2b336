/*
 * Tilts the tank to match the ground slope beneath it, sampled 0.6 units to each side, and mirrors
 * the angle for the right-side tank.
 */
using UnityEngine;

public class TankSpin : MonoBehaviour
{
    public Tank tank;

    void Start()
    {
    }

    void FixedUpdate()
    {
        Vector3 pos = transform.position;

        Vector3 nearestPointA = GameManager.P.GetNearestPointToGround(pos - Vector3.right * 0.6f);
        Vector3 nearestPointB = GameManager.P.GetNearestPointToGround(pos + Vector3.right * 0.6f);

        Vector3 slopeDir = (nearestPointB - nearestPointA).normalized;
        Vector3 slopeAngles = Quaternion.LookRotation(slopeDir, Vector3.up).eulerAngles;

        Quaternion targetLocalRotation = Quaternion.identity;
        // The right-side tank faces backward with yaw 180, so the roll sign flips.
        if (tank.sessionPosition == SessionPosition.Right)
        {
            targetLocalRotation = Quaternion.Euler(0, 180, slopeAngles.x);
        }
        else
        {
            targetLocalRotation = Quaternion.Euler(0, 0, -slopeAngles.x);
        }
        // Eases toward the target; with a 0.02 s fixed step the blend factor is 0.2.
        transform.rotation = Quaternion.Lerp(transform.rotation, targetLocalRotation, Time.fixedDeltaTime * 10);
    }
}
