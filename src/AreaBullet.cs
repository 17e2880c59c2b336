/*
 * Damage area that lies on the field. Each instance is listed in instances while enabled, and
 * SetUpgrade reads its speed, damage and size from upgrade items. Every FixedUpdate compares both
 * tanks against the area along x. A shrinkable area loses size while it overlaps a tank, damaging
 * that tank in proportion and healing a different owner. A sticky area attaches to the first tank
 * it overlaps and follows it. A turn-limited area fades out after its turns run out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AreaBullet : UpgradableItem {
    public float size = 1;
    public float tankSpeedMul = 1;
    [System.NonSerialized]
    public float speed_p = 1;
    [System.NonSerialized]
    public float damage_p = 10;
    /// <summary>
    /// -1 means unlimited; otherwise the area ends once turnCounter exceeds turnLife, e.g. on the
    /// third turn change for turnLife 2.
    /// </summary>
    public int turnLife = -1;
    public Transform visualRoot;
    bool stickFlag;
    public bool stickToTank;
    Tank stickTankTarget;
    public bool shrinkable;
    public float shrinkSizeValue;
    public float minSizeValue = 2;

    int turnCounter = 0;
    public Tank owner { get; set; }

    /// <summary>
    /// The current radius; size stays the full radius that maps to scale 1.
    /// </summary>
    public float finalSize { get; private set; }

    Vector3 stickSpringBuffer;

    private void Start() {
        finalSize = size;
        RefreshSize();
    }

    private void OnEnable() {
        instances.Add(this);
        // OnDisable unsubscribes, so only enabled areas count turns.
        GameReferee.P.onChangeTurn += P_onChangeTurn;
    }
    private void OnDisable() {
        instances.Remove(this);
        GameReferee.P.onChangeTurn -= P_onChangeTurn;
    }
    private void OnDestroy() {
        instances.Remove(this);
    }

    private void P_onChangeTurn() {
        turnCounter++;
        if (turnLife != -1 && turnLife < turnCounter) {
            StartCoroutine(End());
        }
    }

    /// <summary>
    /// Scales the visual from its current size down to zero over about one second of frame time,
    /// then destroys the area.
    /// </summary>
    IEnumerator End() {
        float t = 0;
        while (true) {
            t = Mathf.Min(1, t + Time.deltaTime);
            // For example, finalSize 3 with size 4 gives a scale of 0.75.
            float scale = Mathf.InverseLerp(0, size, finalSize);
            visualRoot.localScale = new Vector3(scale, scale, scale) * Mathf.Clamp01(1 - t);
            yield return true;
            if (t >= 1) {
                break;
            }
        }
        Destroy(gameObject);
    }

    public static List<AreaBullet> instances = new List<AreaBullet>();
    /// <summary>
    /// Each item is optional; a missing one keeps the defaults of speed_p 1, damage_p 10 or the
    /// serialized size.
    /// </summary>
    public override void SetUpgrade(int upgrade) {
        base.SetUpgrade(upgrade);



        var speedItem = properties.upgradeItems.Find(i => i.type == UpgradableItem.Properties.Item.Type.Speed);
        if (speedItem != null) {
            speed_p = properties.GetValueUpgrade(speedItem, upgrade);
        }

        var damageItem = properties.upgradeItems.Find(i => i.type == UpgradableItem.Properties.Item.Type.Damage);
        if (damageItem != null) {
            damage_p = properties.GetValueUpgrade(damageItem, upgrade);
        }

        var areaItem = properties.upgradeItems.Find(i => i.type == UpgradableItem.Properties.Item.Type.AreaDamage);
        if (areaItem != null) {
            size = properties.GetValueUpgrade(areaItem, upgrade);
        }

    }


    void FixedUpdate() {

        if (stickFlag) {
            transform.position = Util.SpringPosition(transform.position, stickTankTarget.transform.position, ref stickSpringBuffer, 5, 7);
        }
        ProcessWithTank(GameReferee.P.leftTank);
        ProcessWithTank(GameReferee.P.rightTank);
    }

    public void ProcessWithTank(Tank tank) {
        float xOffset = tank.transform.position.x - transform.position.x;
        // This is the gap along x between the tank's circle and the area, and a negative value
        // means overlap. For example, a tank at x 5 with circle 1 and an area at x 2 with
        // finalSize 3 gives 3 − 1 − 3 = −1.
        float distance = Mathf.Abs(xOffset) - tank.circleSize - finalSize;

        if (shrinkable && shrinkSizeValue > 0 && distance < 0 && finalSize > 0) {
            float sizeBefore = finalSize;
            finalSize = Mathf.Max(0, finalSize - shrinkSizeValue);
            // A remainder at or below minSizeValue collapses the area to nothing.
            if (finalSize <= minSizeValue) {
                finalSize = 0;
            }
            float diff = sizeBefore - finalSize;
            // The area steps away from the tank by shrinkSizeValue, not by the removed amount.
            if (xOffset > 0) {
                transform.position = transform.position + Vector3.left * shrinkSizeValue;
            } else {
                transform.position = transform.position + Vector3.right * shrinkSizeValue;
            }
            RefreshSize();
            // Damage equals the removed share of full size. For example, CostCoins 100, size 4 and
            // diff 1 give 25.
            tank.DeltaDamage(-CostCoins() * (diff / size), true);
            if(owner && tank != owner) {
                // The owner gains twice the damage, 50 in that example, written straight to health
                // without messages.
                owner.health += CostCoins() * (diff / size) * 2;
            }
            if (finalSize <= minSizeValue) {
                Destroy(gameObject);
            } else {
                // Recursion keeps shrinking until the overlap ends or the area is destroyed.
                ProcessWithTank(tank);
            }
        }

        // The first overlapping tank captures the area; stickFlag stops it switching tanks later.
        if (stickToTank && !stickFlag && distance < 0) {
            stickFlag = true;
            stickTankTarget = tank;
            stickTankTarget.currentAreaBullet = this;
        }
    }

    public float CostCoins() {
        // damage_p is a percentage, so 10 means 10% of league coins.
        return ((damage_p / 100) * Match.GetLeagueCoins());
    }

    void RefreshSize() {
        if (visualRoot) {
            float scale = Mathf.InverseLerp(0, size, finalSize);
            visualRoot.localScale = new Vector3(scale, scale, scale);
            // The visual turns 180° about y when the camera is reversed.
            visualRoot.rotation = Quaternion.Euler(0, GameManager.P.reverseCam ? 180 : 0, 0);
        }
    }
}
