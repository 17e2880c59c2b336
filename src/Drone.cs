/*
 * Runs one drone attack from launch to exit. MakeNewDrone spawns the prefab for the upgrade level
 * below the firing tank, wires in both tanks and the ammo, reports the shot and switches off game
 * input. Start then runs two coroutines that share state: the flight coroutine only moves
 * finalPositionTarget through rise, cruise, approach and exit, while the firing coroutine waits
 * for readyToFire and range, fires the burst and sets isDone so the flight can leave. FixedUpdate
 * springs the position and rotation toward their targets, and Update copies them onto the
 * transform.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Drone : MonoBehaviour
{
    /// <summary>
    /// Holds the most recently created drone; it is assigned in Awake and again by MakeNewDrone.
    /// </summary>
    public static Drone currentDrone;
    [HideInInspector] public Tank fromTank;    
    [HideInInspector] public Tank enamyTank;
    public GameObject bulletPerfab;
    public int droneFireCount = 10;
    public float droneBulletDamageRadiusPersent = 10;

    /// <summary>
    /// Each spring buffer is passed by ref to Util so its state carries between FixedUpdate steps;
    /// the x of the position buffer also drives the roll set in Update.
    /// </summary>
    Vector3 finalPosition, finalPositionTarget;
    Vector3 finalRotation, finalRotationTarget;
    Vector3 finalPositionSpringBuffer, finalRotationSpringBuffer;
    public GameObject rootBone;
    float startTime { get; set; }
    public Transform gunTransform;
    public Transform fPoint;
    public AudioClip startAudioFx, moveAudioFx, fireAudioFx;

    Ammo ammo;
    int upgradeLevel;
    bool isDone;
    bool readyToFire;
    //----------------------------------- //
    public static Drone MakeNewDrone(
        Tank fromTank,
        Tank enamyTank,
        int upgrade,
        Ammo ammo
        )
    {
        // The drone appears 5 units below the tank, and its visuals stay hidden until the flight
        // coroutine turns rootBone on.
        var newDrone = Drone.Instantiate(ShareResource.GetDronePrefab(upgrade), fromTank.GetPosition() + Vector3.down * 5, Quaternion.identity);

        newDrone.fromTank = fromTank;
        newDrone.enamyTank = enamyTank;

        // Instantiate has already run Awake, but Start and both coroutines run later, so the ammo
        // and upgrade level are set before the firing coroutine reads them.
        newDrone.SetAmmo(ammo, upgrade);
        
        GameReferee.P.OnFire(fromTank, GunType.Drone);
        GameReferee.P.GameInput_Off();

        currentDrone = newDrone;
        return newDrone;
    }

    public void SetAmmo(Ammo ammo, int upgradeLevel)
    {
        this.ammo = ammo;
        this.upgradeLevel = upgradeLevel;
    }
    //----------------------------------- //
    void Awake()
    {
        currentDrone = this;

        // The model stays hidden for the first 0.5 seconds of the flight.
        if (rootBone)
            rootBone.SetActive(false);
    }
    void Start()
    {
        this.startTime = Time.fixedTime;
        // Target and position start equal, so the spring begins at rest.
        this.finalPositionTarget = transform.position;
        this.finalPosition = transform.position;
        StartCoroutine(_DroneWorkProcess());
        StartCoroutine(_DroneWorkProcess2());
    }
    void Update()
    {
        this.transform.position = finalPosition;
        this.transform.rotation = Quaternion.Euler(this.finalRotation);
        // The roll follows the horizontal spring motion: a buffer x of 2 gives a target of -10
        // degrees around z.
        finalRotationTarget = new Vector3(0, 0, -finalPositionSpringBuffer.x * 5);

        // The gun aims only within 30 units, by pointing its right axis at the enemy.
        if (enamyTank != null && Vector3.Distance(transform.position, enamyTank.transform.position) < 30)
            gunTransform.right = (enamyTank.transform.position - gunTransform.position).normalized;
    }

    void FixedUpdate()
    {
        finalPosition = Util.SpringPosition(finalPosition, finalPositionTarget, ref finalPositionSpringBuffer, 0.8f, 9);
        finalRotation = Util.SpringRotation(finalRotation, finalRotationTarget, ref finalRotationSpringBuffer, 0.8f, 9);
    }

    //----------------------------------- //
    IEnumerator _DroneWorkProcess()
    {
        yield return Util.FIXED_WAIT(0.5f);

        if (rootBone)
            rootBone.SetActive(true);
        AudioManager.PlayAudioFx(startAudioFx, 0.4f);

        //up
        float t = 0;
        // Jumping straight to the tank and clearing the buffer drops the spawn offset without a
        // spring swing while the model is still hidden.
        finalPositionTarget = fromTank.transform.position;
        finalPosition = finalPositionTarget;
        finalPositionSpringBuffer = Vector3.zero;

        Vector3 from = fromTank.transform.position;
        Vector3 to = from + Vector3.up * 8;
        // Vector3.Lerp clamps t, so overshooting 1 is harmless; a rate of 2 makes the 8-unit rise
        // take about 0.5 seconds.
        while (t < 1)
        {
            t += Time.fixedDeltaTime * 2;
            finalPositionTarget = Vector3.Lerp(from, to, t);
            yield return new WaitForFixedUpdate();
        }

        yield return Util.FIXED_WAIT(1);

        //move
        AudioManager.PlayAudioFx(moveAudioFx, 0.4f);
        t = 0;
        from = finalPositionTarget;
        to = GameManager.P.headHill.position + Vector3.up * 4;
        while (t < 1)
        {
            // A rate of 0.5 makes this leg about 2 seconds long.
            t += Time.fixedDeltaTime * 0.5f;
            finalPositionTarget = Vector3.Lerp(from, to, t);
            yield return new WaitForFixedUpdate();
        }

        //move to tank
        readyToFire = true;
        t = 0;
        from = finalPositionTarget;
        // The enemy position is read once, so the drone does not follow a tank that moves
        // afterwards.
        to = enamyTank.transform.position + Vector3.up * 16;

        while (t < 1)
        {
            t += Time.fixedDeltaTime * 0.5f;
            finalPositionTarget = Vector3.Lerp(from, to, t);
            yield return new WaitForFixedUpdate();
        }
        //fire

        GameManager.P.gameCamraController.Set();
        yield return Util.FIXED_WAIT(2);

        // The drone holds its spot until the firing coroutine sets isDone.
        while (!isDone)
            yield return new WaitForFixedUpdate();

        t = 0;
        from = finalPositionTarget;
        // At a rate of 0.4 the climb takes about 2.5 seconds, and then the drone is destroyed.
        to = enamyTank.transform.position + Vector3.up * 50;
        while (t < 1)
        {
            t += Time.fixedDeltaTime * 0.4f;
            finalPositionTarget = Vector3.Lerp(from, to, t);
            yield return new WaitForFixedUpdate();
        }

        Destroy(this.gameObject);
    }
    IEnumerator _DroneWorkProcess2()
    {
        while (true)
        {
            // Checked each fixed step, so enamyTank must not be null here.
            if (Vector3.Distance(transform.position, enamyTank.transform.position) < 25 && readyToFire)
            {
                break;

            }
            yield return new WaitForFixedUpdate();
        }

        // The ammo must have an upgrade item of type Damage, because Find returns null when none
        // matches.
        float damagePercent = this.ammo.properties.upgradeItems.Find(i => i.type == (UpgradableItem.Properties.Item.Type.Damage))
            .GetValueUpgrade(this.ammo.properties, this.upgradeLevel);

        // Total damage is split evenly over the burst, e.g. damagePercent 50 and 400 league coins
        // gives 200 total, 20 per bullet with 10 shots. Integer division drops the remainder, and
        // droneFireCount must not be zero.
        int damage = (int)(damagePercent / 100 * Match.GetLeagueCoins()) / (droneFireCount);


        for (int i = 0; i < droneFireCount; i++)
        {
            var bulletObject = Instantiate(bulletPerfab, fPoint.position, Quaternion.identity);
            var droneBullet = bulletObject.GetComponent<DroneBullet>();
            droneBullet.targetTank = enamyTank;
            droneBullet.fromTank = this.fromTank;
            // The negated value goes into DeltaDamage, so 20 per bullet becomes -20.
            droneBullet.damageCount = -damage;

            // Ten shots at 0.2 to 0.25 seconds apart take about 2 to 2.5 seconds.
            yield return Util.FIXED_WAIT(Random.Range(0.2f, 0.25f));
        }

        // This lets the flight coroutine start its exit.
        this.isDone = true;
    }

}
