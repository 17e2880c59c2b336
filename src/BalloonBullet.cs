/*
 * Projectile that follows its shooting curve and releases one balloon, which targets the point
 * where it was released. The rendered view trails the physics transform smoothly, and hits have no
 * effect.
 */
using System.Collections.Generic;
using UnityEngine;


public class BalloonBullet : BulletBase {
    public List<Balloon> balloons_perfab;
    Vector3 lastPos;
    bool isMakeBullet = false;
    public override void BulletAwake() {
        base.BulletAwake();
    }
    
    public override void BulletStart() {
        base.BulletStart();

        lastPos = shootingCurve.TimeToPos(0);
    }

    public override void BulletUpdate(float time) {
        var pos = shootingCurve.TimeToPos(time);
        var dir = shootingCurve.TimeToDir(time);
        physicsTransform.position = pos;

        // Orients the bullet along the curve's tangent at this time.
        physicsTransform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(-dir.x, dir.y) * Mathf.Rad2Deg + 90);

        // The flag limits spawning to a single balloon, made once time passes 0.3.
        if(!isMakeBullet && time > 0.3f) {
            var balloon = Instantiate(balloons_perfab[0], pos, Quaternion.identity);
            balloon.targetPoint = pos;
            isMakeBullet = true;
        }

        lastPos = pos;
    }

    private void Update() {
        if (hasRoot) {

            // Position eases toward physics by a factor of 20 per second, while rotation copies
            // exactly.
            viewTransform.position = Vector3.Lerp(viewTransform.position, physicsTransform.position, Time.deltaTime * 20);
            viewTransform.rotation = physicsTransform.rotation;
        }
    }

    public override void OnHitBullet(Vector3 hitPoint, Vector3 velosity) {
    }
}
