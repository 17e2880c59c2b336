/*
 * Runs one air strike. MakeNewAirforce instantiates the prefab for an upgrade level and stores the
 * ammo and level. AttactFromTank starts the pass: it shows the graphic, adds a HUD locator, plays
 * the side-specific animation, reports the shot to the referee, turns input off and notifies both
 * tanks. FixedUpdate then waits until the fire point has passed the hill and 0.2 s have elapsed,
 * and spawns a single bullet aimed at the opposing tank. OnEndAnimation removes the locator,
 * resets the camera and destroys the object. Awake registers the instance as the referee's current
 * air force.
 */
using System.Collections.Generic;
using UnityEngine;

public class AirForce : MonoBehaviour {
    public SpriteRenderer bulletGraphic;
    public GameObject airPlanBullet;
    public Transform firePoint;
    public Animator airForceAnimator;
    int upgrade { get; set; }
    float timer;

    List<airforceEvent> eventBuffer;

    public Tank fromTank;
    /// <summary>
    /// Starts true, so FixedUpdate fires nothing until AttactFromTank clears it.
    /// </summary>
    bool isFire = true;
    bool isWorling = false;

    public AudioClip enterAudioEffect;

    HUD_LocatorItem locatorItem;

    Ammo ammo;
    int upgradeLevel = 0;

    private void Awake() {
        GameReferee.P.currentAirForce = this;
    }

    void FixedUpdate() {
        if (!isFire && fromTank != null) {
            // A left tank's plane fires once firePoint.x is more than 9 past the hill, and a right
            // tank's plane once it is more than 9 before it. For example, with the hill at x = 0,
            // a left plane fires after x exceeds 9.
            if (((fromTank.sessionPosition == SessionPosition.Left && firePoint.position.x - 9 > GameManager.P.headHill.position.x) ||
                (fromTank.sessionPosition == SessionPosition.Right && firePoint.position.x + 9 < GameManager.P.headHill.position.x)) &&
                timer > 0.2f
            ) {
                if (bulletGraphic != null) { bulletGraphic.enabled = false; }
                var bulletObject = Instantiate(airPlanBullet, firePoint.position, firePoint.rotation);
                var airForceBullet = bulletObject.GetComponent<AirForceBullet>();
                airForceBullet.fromTank = fromTank;


                airForceBullet.SetUpgrade(upgradeLevel);


                // The target is always the tank on the other side from fromTank.
                if (GameReferee.P.GetLeftTank().GetTank() == fromTank) {
                    airForceBullet.targetTank = GameReferee.P.GetRightTank().GetTank();
                } else {
                    airForceBullet.targetTank = GameReferee.P.GetLeftTank().GetTank();
                }

                // Setting the flag again limits each attack to one bullet.
                isFire = true;
            }
        }
        // The timer counts fixed time since AttactFromTank reset it to 0.
        timer += Time.fixedDeltaTime;
    }

    public void AttactFromTank(Tank tank) {
        AudioManager.PlayAudioFx(enterAudioEffect, 0.4f, 1f, true, 0.2f);
        if (bulletGraphic != null) { bulletGraphic.enabled = true; }
        locatorItem = UI_HUDLocatorManager.Make(firePoint);
        isWorling = true;
        isFire = false;
        timer = 0;
        fromTank = tank;
        if (tank.sessionPosition == SessionPosition.Left)
            airForceAnimator.Play("LeftToRight");
        else
            airForceAnimator.Play("RightToLeft");
        GameReferee.P.OnFire(tank, GunType.AirForce);
        GameReferee.P.GameInput_Off();
        GameReferee.P.GetLeftTank().GetTank().OnAirForceFromTank(tank);
        GameReferee.P.GetRightTank().GetTank().OnAirForceFromTank(tank);
    }

    /// <summary>
    /// Delegates unchanged, with the same effects as a local attack.
    /// </summary>
    public void NET_AttactFromTank(Tank tank) {
        AttactFromTank(tank);
    }

    public void SetAmmo(Ammo ammo, int upgradeLevel) {
        this.ammo = ammo;
        this.upgradeLevel = upgradeLevel;
    }

    public static AirForce MakeNewAirforce(int upgrade, Ammo ammo) {
        var airForce = Instantiate(ShareResource.GetAirForcePrefab(upgrade));
        airForce.transform.position = Vector3.zero;
        airForce.upgrade = upgrade;
        // The same upgrade value selects the prefab and sets the bullet's upgrade level.
        airForce.SetAmmo(ammo, upgrade);
        return airForce;
    }

    void OnEndAnimation() {
        if (locatorItem != null) { locatorItem.Remove(); }
        isWorling = false;
        GameManager.P.gameCamraController.Set();
        Destroy(gameObject);
    }

    public bool IsWorking() {
        return isWorling;
    }
}

/// <summary>
/// Plain record of a fire event: a flag, a time, a position and a rotation.
/// </summary>
public class airforceEvent {
    public bool e;
    public float fireTime;
    public Vector3 firePoint;
    public Quaternion fireRot;
}
