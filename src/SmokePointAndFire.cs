/*
 * A BulletBase that stays unrotated while its view keeps the spawn rotation, and mirrors its
 * direction root by which side of x = 0 it is on. On start it runs a timed sequence that spawns
 * fireCount projectiles from firePoint, 0.2 seconds apart after a 1.5-second wait. At the sixth
 * projectile it plays the explosion, detaches its particles and removes its view. It destroys
 * itself 0.4 seconds after the last spawn; 10 projectiles take 3.9 seconds in all.
 */
using UnityEngine;
using System.Collections;

public class SmokePointAndFire : BulletBase {
    public Transform firePoint;
    public int fireCount;
    public CutSceneBullet_projectile firePerfabProjectile;
    public Transform bullet_view;
    public Transform direction_root;
    Quaternion startRotation;
    public override void BulletAwake() {
        startRotation = transform.rotation;
        transform.rotation = Quaternion.identity;
        bullet_view.rotation = startRotation;
        // Positive x keeps scale 1; x of 0 or less flips it to -1.
        if (transform.position.x > 0) {
            direction_root.localScale = new Vector3(1, 1, 1);
        } else {
            direction_root.localScale = new Vector3(-1, 1, 1);
        }
    }
    public override void BulletStart() {
        StartCoroutine(CutSceneProcess());
    }
    public override void BulletUpdate(float time) {

    }

    IEnumerator CutSceneProcess() {
        yield return Util.FIXED_WAIT(1.5f);
        for (int i = 0; i < fireCount; i++) {

            // Index 5 is the sixth spawn, so with fireCount of 5 or less the explosion step never
            // runs.
            if (i == 5) {

                if (expositionParticlePerfab != null) {
                    GameObject explosion = Instantiate(expositionParticlePerfab, this.transform.position, Quaternion.identity);
                    Destroy(explosion, 4f);
                }
                PlayExplositionAudio();
                var particles = GetComponentsInChildren<ParticleSystem>(true);
                foreach (var item in particles) {
                    var emission = item.emission;
                    emission.enabled = false;
                    // Unparented particles outlive the bullet and fade out over 3 seconds with
                    // emission off.
                    item.transform.parent = null;
                    Destroy(item.gameObject, 3);
                }
                Destroy(bullet_view.gameObject, 0.1f);
            }

            CutSceneBullet_projectile projectile = Instantiate(firePerfabProjectile,
                                  firePoint.position, Quaternion.identity);
            // Each projectile gets the bullet's Owner and upgrade before it is activated.
            projectile.Owner = Owner;
            projectile.SetUpgrade(upgrade);
            projectile.gameObject.SetActive(true);
            yield return Util.FIXED_WAIT(0.2f);
        }
        yield return Util.FIXED_WAIT(0.4f);
        CustomDestroy();
    }
}
