/*
 * Homing missile fired by the air strike. BulletStart attaches a smoke trail and sets the starting
 * speed. Each BulletUpdate linecasts along the next step to catch shields, moves forward,
 * accelerates and springs its rotation toward the target. It explodes on a shield hit or within 2
 * units of the target. The explosion shakes the camera and plays audio, damages and shakes the
 * target unless its shield is active, then leaves the trail behind and destroys the missile.
 */
using UnityEngine;

public class AirForceBullet : BulletBase {
    public Tank fromTank;
    public Tank targetTank;
    GameObject _instanceParticle;


    Vector3 bufferRotation;
    public override void BulletStart() {
        if (smokeParticlePerfab != null) {
            _instanceParticle = Instantiate(smokeParticlePerfab, transform.position, Quaternion.identity);
            _instanceParticle.transform.parent = transform;
        }

        // Speed starts at 10 and grows by 20 per second of fixed time, so it reaches 20 after 0.5
        // s.
        missileSpeed = 10;
    }

    void Update() {
    }

    float missileSpeed;
    public override void BulletUpdate(float time) {
        // Distance and direction use the position before this step's move.
        float distance = Vector3.Distance(transform.position, targetTank.transform.position);
        Vector2 dir = targetTank.transform.position - transform.position;

        Vector3 currentPos = transform.position;
        Vector3 nextPos = transform.position + transform.right * missileSpeed * Time.fixedDeltaTime;
        nextPos.z = 0;
        RaycastHit hit;
        // Only a collider tagged Shield ends the flight early; other hits are ignored.
        if (Physics.Linecast(currentPos, nextPos, out hit)) {
            if (hit.transform.CompareTag("Shield")) {
                OnExposition();
                return;
            }
        }
        transform.position = nextPos;
        missileSpeed += Time.fixedDeltaTime * 20;

        // Springs toward the angle pointing at the target, using stiffness arguments 8 and 6.
        transform.rotation = Util.SpringRotation(transform.rotation, Quaternion.Euler(0, 0, Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg), ref bufferRotation, 8, 6);


        if (distance < 2f) {
            OnExposition();
        }
    }

    void OnExposition() {

        if (targetTank != null && !targetTank.IsActiveShield()) {
            targetTank.Shake(moveAndShakeTarget);
        }


        GameCamera.P.Shake(expositionShake);
        PlayExplositionAudio();




        var damageItem = properties.upgradeItems.Find(x => x.type == UpgradableItem.Properties.Item.Type.Damage);
        float damagePercent = damageItem.GetValueUpgrade(properties, upgrade);

        // Damage is a percentage of league coins. For example, 25% of 1000 gives a cost of 250,
        // with fractions truncated.
        int cost = (int)((damagePercent / 100) * Match.GetLeagueCoins());

        // An active shield blocks damage and shake, but the explosion effects still play.
        if (!targetTank.IsActiveShield()) {
            targetTank.DeltaDamage(-cost, true);
            targetTank.Shake(Random.Range(0.9f, 1.1f) * moveAndShakeTarget);
        }

        if (expositionParticlePerfab != null) {
            Instantiate(expositionParticlePerfab, transform.position, Quaternion.identity);
        }

        if (_instanceParticle != null) {
            // Detaching keeps the trail alive for 5 s after the missile is destroyed.
            _instanceParticle.transform.parent = null;
            Destroy(_instanceParticle, 5);
        }
        Destroy(gameObject);

    }
}
