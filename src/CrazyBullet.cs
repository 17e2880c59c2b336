/*
 * Bullet that follows its shooting curve but adds a spin that keeps growing: the physics transform
 * faces along the curve plus an accumulated extra angle, and Update smooths the view transform
 * toward it.
 */
using UnityEngine;

public class CrazyBullet : BulletBase
{
    [Space(30)]
    public float rotateSpeed;
    private float additiveRot;
    private float _rotationSpeed;

    public override void BulletUpdate(float time)
    {
        if (viewTransform != null)
        {
            Vector3 dir = shootingCurve.TimeToDir(time);
            physicsTransform.position = shootingCurve.TimeToPos(time);
            physicsTransform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(-dir.x, dir.y) * Mathf.Rad2Deg + 90 + additiveRot);
        }

        // Spin speed eases toward rotateSpeed by a fraction of 7 times the fixed step each tick,
        // so the spin starts slow and builds up.
        _rotationSpeed = Mathf.Lerp(_rotationSpeed, rotateSpeed, Time.fixedDeltaTime * 7);
        additiveRot += _rotationSpeed * Time.fixedDeltaTime;
    }


    public override void OnHitBullet(Vector3 hitPoint, Vector3 velosity)
    {
    }

    private void Update()
    {
        if (hasRoot)
        {
            viewTransform.position = Vector3.Lerp(viewTransform.position, physicsTransform.position, Time.deltaTime * 20);
            viewTransform.rotation = physicsTransform.rotation;
        }
    }
}
