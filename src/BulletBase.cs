/*
 * Moves one fired shot along a Shooting curve, checks each physics tick whether it has met the
 * road, the hill or a tagged collider, and then works out the hit: craters, tank damage, coin
 * payouts, spawned follow-up objects and audio cues. Awake registers the shot with GameReferee,
 * makes sure a curve exists, and can split the object into a visible child named "_" and a
 * separate physics transform. The first FixedUpdate runs BStart, which subtracts the shot's cost
 * from the owner's health and plays the launch effects. After that, each FixedUpdate calls
 * Simulation, which only raises a hit flag, then advances the curve parameter through GetDTtime,
 * and calls OnHit in the same tick unless ActionHitYeild is holding the hit back. Derived shot
 * types hook in through the empty virtual BulletAwake, BulletStart, BulletUpdate and OnHitBullet
 * methods.
 */
using UnityEngine;

/// <summary>
/// Upgrade level and properties come from Ammo. isHit is never cleared once set, so one instance
/// serves a single flight.
/// </summary>
public class BulletBase : Ammo
{
    /// <summary>
    /// Selects the rules for this shot. Only classic, khoshei, gassBullet, Drill and airForceBullet
    /// get collision checks in Simulation. sequenceBullet skips launch effects, wheelBullet carves
    /// its crater straight down, and airForceBullet is not charged at launch.
    /// </summary>
    public BulletType type;
    public SpriteRenderer graphic;
    /// <summary>
    /// Camera shake strength passed to GameCamera.P.Shake when the shot explodes in OnHit.
    /// </summary>
    [Range(0f, 20f)]
    public float expositionShake = 5f;
    /// <summary>
    /// Passed to GameCamera.P.FireBack when the shot launches.
    /// </summary>
    [Range(0f, 4f)]
    public float backfireCameraEffect = 1f;
    /// <summary>
    /// Shake strength applied to a tank that takes damage, pushed along the shot's arrival
    /// direction.
    /// </summary>
    [Range(0f, 4f)]
    public float moveAndShakeTarget = 0.5f;

    /// <summary>
    /// Distance the hill crater centre is moved back along the arrival direction; 0 centres it on
    /// the hit point. wheelBullet ignores this value.
    /// </summary>
    [Range(0f, 12f)]
    public float mountDamageCenter;


    /// <summary>
    /// Crater size in the hill. It is used both as the length of the carve direction and as the
    /// radius argument of MakeExp.
    /// </summary>
    [Range(0f, 10f)]
    public float mountDamage = 1f;
    /// <summary>
    /// Passed to MainRoad.P.EffectFromPoint together with radiusExplosition. This happens only when
    /// the radius is above 0.01.
    /// </summary>
    [Range(0f, 10f)]
    public float groundDamage = 1f;

    /// <summary>
    /// Recoil strength. At launch the camera shakes at half this value (2 gives 1), and a shot that
    /// is not a child pushes Owner against the shot direction.
    /// </summary>
    [Range(0f, 4f)]
    public float lagPower = 0f;

    /// <summary>
    /// When false, no part of the shot's cost is ever added to the big or small bank.
    /// </summary>
    public bool isAddToBank = true;

    public bool imageEffect = true;

    /// <summary>
    /// Free shots are not charged at launch and get no refund on bank hits. When they damage the
    /// enemy, the owner is paid the damage once instead of twice.
    /// </summary>
    public bool isFree = false;

    /// <summary>
    /// Child shots are not charged at launch, cause no recoil and earn no mission credit for tank
    /// hits.
    /// </summary>
    public bool isChild = false;

    /// <summary>
    /// Number of coins spawned by an enemy-side ground hit near the edge. At 0, that half of the
    /// cost goes to the banks instead.
    /// </summary>
    [Range(0f, 10f)]
    public int makeCoins = 5;
    /// <summary>
    /// Step multiplier in GetDTtime. SetUpgrade sets it from the Speed upgrade item.
    /// </summary>
    [System.NonSerialized]
    public float speed_p = 1f;
    /// <summary>
    /// SetUpgrade fills this from the Damage upgrade item. GetCost reads the same item again rather
    /// than this field.
    /// </summary>
    [System.NonSerialized]
    public float damage_p = 10f;

    /// <summary>
    /// Explosion reach added to a tank's circleSize in the damage falloff. It also sizes the damage
    /// circle and the road effect, and the AreaDamage upgrade overwrites it.
    /// </summary>
    private float radiusExplosition = 4f;

    /// <summary>
    /// Scales GetCost into GetMyCost. Payouts, refunds, damage and volume use the weighted value,
    /// while the launch charge uses the unweighted GetCost.
    /// </summary>
    [Range(0f, 1f)]
    public float myCostWeight = 1f;

    /// <summary>
    /// Tag of what ended the flight: "Ground", "Mount", or the tag of a linecast collider. The time
    /// limit and Exposition do not write it, so those hits keep whatever tag was last written,
    /// empty by default.
    /// </summary>
    [HideInInspector]
    public string _hitTag = string.Empty;

    /// <summary>
    /// When false, colliders tagged Tank do not stop the shot, though they still receive the OnHit
    /// message.
    /// </summary>
    public bool hitToTank = true;

    /// <summary>
    /// Set by SetAsFromBox and copied to spawned child bullets. Gift shots are not charged, pay
    /// nothing on bank hits, deposit nothing into the banks, pay the owner nothing for damage,
    /// spawn no ground coins, and earn the ViaShip mission variants.
    /// </summary>
    [HideInInspector]
    public bool heliGiftMode = false;

    /// <summary>
    /// Starts far in the past so that IsDrilling stays false until the first hill contact.
    /// </summary>
    private float lastDrillTime = -100f;


    //VisualPart !!!!!!!!!!!!!!!!!!!!!!!!!!!
    public GameObject expositionParticlePerfab;
    /// <summary>
    /// The explosion and other particles are spawned at the hit, parented to _hitTransfrom when
    /// set, and destroyed after 10 s. The smoke particle trails the view, and the start smoke
    /// appears at the gun muzzle.
    /// </summary>
    public GameObject otherParticlePerfab;
    public GameObject smokeParticlePerfab;
    public GameObject startSmokeParticle;
    public GameObject dotParticlePerfab;


    /// <summary>
    /// Spawned on impact unless Balloon or Helicopter was hit. It inherits Owner, maxBulletHeight,
    /// heliGiftMode and the upgrade level.
    /// </summary>
    public BulletBase makeBulletWhenHitPerfab;
    /// <summary>
    /// Spawned only when no tank took damage and the tag is not Balloon, Helicopter or Shield. Gas
    /// shots skip it on Mount.
    /// </summary>
    public AreaBullet makeAreaBulletPerfabWhenHit;
    /// <summary>
    /// Same rules as the first area bullet, except that it is still spawned when a tank took
    /// damage.
    /// </summary>
    public AreaBullet makeAreaBulletPerfabWhenHit_state2;
    /// <summary>
    /// Spawned unless Balloon, Helicopter or Shield was hit. Mount hits place it at the hit point;
    /// other hits snap it to the nearest road point.
    /// </summary>
    public Obstacle makeObstaclePerfabWhenHit;


    /// <summary>
    /// Extra multiplier on every curve step, applied in GetDTtime.
    /// </summary>
    [System.NonSerialized]
    public float inheritanceSpeed = 1f;

    /// <summary>
    /// Point where the hit resolved. OnHit receives it, and FinalHitPoint returns it.
    /// </summary>
    [HideInInspector]
    public Vector2 _hitPoint;
    /// <summary>
    /// Last collider touched by the linecast, including ones the shot passed through. Explosion
    /// particles become its children.
    /// </summary>
    [HideInInspector]
    public Transform _hitTransfrom;

    /// <summary>
    /// Latched true when a hit is first detected. It stops time from advancing, IsHit reports it,
    /// and nothing resets it.
    /// </summary>
    [HideInInspector]
    private bool isHit = false;

    [HideInInspector]
    public bool _isHitToTank;
    /// <summary>
    /// Tank that fired the shot. It is charged in BStart and credited on bank hits and tank damage.
    /// </summary>
    [HideInInspector]
    public Tank Owner;
    /// <summary>
    /// The other tank, chosen in BStart: the left tank if Owner is the right one, otherwise the
    /// right tank.
    /// </summary>
    [HideInInspector]
    public Tank Enamy;

    /// <summary>
    /// Highest y the shot reached. It starts very low and is raised each tick from physicsTransform
    /// and on impact from the curve's peak. OnHit compares it with headHill to award the from-mount
    /// missions.
    /// </summary>
    [HideInInspector]
    public float maxBulletHeight = -10000f;

    /// <summary>
    /// While true, a detected hit waits: time is frozen but OnHit is not called until the hold is
    /// released.
    /// </summary>
    [HideInInspector]
    private bool _actionHitYeild;
    /// <summary>
    /// Seconds of physics ticks since the first FixedUpdate. It serves as the drill clock.
    /// </summary>
    private float mainTimer = 0f;

    private float rndSeed;

    /// <summary>
    /// Launch power from 0 to 1, as given to SetPower.
    /// </summary>
    private float power = 0f;

    private bool fromNetwork = false;

    /// <summary>
    /// Maps the curve parameter time to positions and directions. Awake adds this component if the
    /// object lacks one.
    /// </summary>
    [HideInInspector]
    public Shooting shootingCurve;

    private bool _exist_shootingCurve = false;

    /// <summary>
    /// Child "_" that holds the visuals. It is hidden in Awake and shown in BStart.
    /// </summary>
    [HideInInspector]
    public Transform viewTransform;
    /// <summary>
    /// Created in Awake at the view's pose. When hasRoot is true, GetPosition, height tracking,
    /// Exposition and spawn rotations read it instead of transform.
    /// </summary>
    [HideInInspector]
    public Transform physicsTransform;
    protected bool hasRoot = false;

    /// <summary>
    /// Smoke trail instance. CustomDestroy detaches it so it can linger after the shot is gone.
    /// </summary>
    private GameObject smokeParticleInstance;

    public AudioClip startAudioFx;
    /// <summary>
    /// One clip is picked at random per explosion; an empty array plays nothing.
    /// </summary>
    public AudioClip[] expositionAudioFx;

    /// <summary>
    /// Curve parameter, not seconds. GetDTtime advances it each tick, and the rate grows over the
    /// flight.
    /// </summary>
    private float time;
    /// <summary>
    /// Set by Simulation when a hit is detected, and consumed in FixedUpdate to call OnHit exactly
    /// once.
    /// </summary>
    private bool actionHit;
    /// <summary>
    /// One-tick flag raised inside Simulation, or by Exposition. Simulation turns it into actionHit
    /// and isHit and then clears it.
    /// </summary>
    private bool _isHit;
    private bool dontDestroyWhenHit;

    /// <summary>
    /// Seconds spent drilling. It shrinks the carve radius, and once it reaches _drillHitTimerExp
    /// the next hill contact becomes a normal Mount hit.
    /// </summary>
    private float drillTimer;
    /// <summary>
    /// Drilling time budget for Drill shots, compared against drillTimer in Simulation.
    /// </summary>
    [HideInInspector]
    public float _drillHitTimerExp;
    /// <summary>
    /// Step multiplier applied to the curve speed while the shot is drilling.
    /// </summary>
    [HideInInspector]
    public float _drillSpeedReducer;
    /// <summary>
    /// Hill point of the latest drill contact. GetDTtime samples the hill height there to slow the
    /// shot further.
    /// </summary>
    [HideInInspector]
    public Vector3 lastDrillPoint;

    [Space(100f)]
    private bool ff;
    /// <summary>
    /// Set by Stop and cleared by Play. It only stops time from advancing; Simulation still runs
    /// every tick.
    /// </summary>
    private bool pause;
    /// <summary>
    /// Makes BStart run once, on the first FixedUpdate.
    /// </summary>
    private bool isCallStart;

    /// <summary>
    /// Runs at instantiation, before the spawner sets Owner or the upgrade. That is why cost and
    /// enemy logic wait for BStart.
    /// </summary>
    private void Awake()
    {
        fireAudioSource = GetComponent<AudioSource>();
        if (fireAudioSource)
            fireAudioSource.volume = 0.3f;

        transform.localScale = Vector3.one;

        // Every bullet is registered here, and OnDestroy removes it again.
        GameReferee.P.AddBullet(this);

        shootingCurve = GetComponent<Shooting>();
        if (shootingCurve == null)
        {
            shootingCurve = gameObject.AddComponent<Shooting>();
        }
        _exist_shootingCurve = shootingCurve != null;
        if (shootingCurve != null)
        {
            // Gives the curve this object's rotation and position at spawn, so the path starts
            // where the shot was instantiated.
            shootingCurve.SetRotation(shootingCurve.transform.rotation);
            shootingCurve.SetPosition(shootingCurve.transform.position);
        }

        // Runs after the curve exists but before the view split, so an override can use
        // shootingCurve but not viewTransform.
        BulletAwake();

        // The latest spawned shot becomes the referee's current bullet.
        GameReferee.P.currentBullet = this;


        viewTransform = transform.Find("_");
        hasRoot = viewTransform != null;
        if (hasRoot)
        {
            viewTransform.localPosition = Vector3.zero;
            viewTransform.localScale = Vector3.one;
            viewTransform.gameObject.SetActive(false);
            // The physics transform copies the view's starting pose. The view stays hidden until
            // BStart.
            physicsTransform = new GameObject("physicsTransform").transform;
            physicsTransform.parent = transform;
            physicsTransform.position = viewTransform.position;
            physicsTransform.rotation = viewTransform.rotation;
        }
    }

    /// <summary>
    /// Does nothing when no curve exists.
    /// </summary>
    public void SetBulletOffset(float offset)
    {
        if (_exist_shootingCurve)
        {
            shootingCurve.offset = offset;
        }
    }

    /// <summary>
    /// One-time launch setup, called from the first FixedUpdate after the spawner has had a chance
    /// to set Owner and other fields.
    /// </summary>
    private void BStart()
    {

        if (viewTransform != null)
        {
            viewTransform.gameObject.SetActive(true);
        }

        if (viewTransform != null)
        {
            UI_HUDLocatorManager.Make(viewTransform);
        }

        // The smoke is first attached at the view origin, then moved to the view's "ep" child when
        // one exists, so the trail comes out of that point.
        if (smokeParticlePerfab != null && viewTransform != null)
        {
            smokeParticleInstance = Instantiate(smokeParticlePerfab);
            smokeParticleInstance.transform.parent = viewTransform;
            smokeParticleInstance.transform.localPosition = Vector3.zero;
            smokeParticleInstance.transform.localRotation = Quaternion.identity;
            if (viewTransform != null)
            {
                Transform endPoint = viewTransform.Find("ep");
                if (smokeParticleInstance != null && endPoint != null)
                {
                    smokeParticleInstance.transform.parent = endPoint;
                    smokeParticleInstance.transform.position = endPoint.position;
                }
            }
        }

        // Sequence shots skip the muzzle smoke, shake, launch sound and camera kick here.
        if (type != BulletType.sequenceBullet)
            StartEffects();

        // Charges the launch cost against the owner's health. Child, air-force, free and gift
        // shots are exempt.
        if (!isChild && Owner != null)
        {
            if (type != BulletType.airForceBullet && !isFree && !heliGiftMode)
                Owner.health -= GetCost();
        }


        if (Owner != null)
        {
            if (Owner == GameReferee.P.GetRightTank().GetTank())
            {
                Enamy = GameReferee.P.GetLeftTank().GetTank();
            }
            else
            {
                Enamy = GameReferee.P.GetRightTank().GetTank();
            }

            // Recoil pushes the owner opposite to the current flight direction, for 0.1.
            if (lagPower > 0f)
            {
                if (!isChild)
                    Owner.MoveAndShake(lagPower, -GetDir(), 0.1f);
            }

        }

        // Called last, so overrides see Enamy set and the cost already paid.
        BulletStart();
    }

    AudioSource fireAudioSource;
    /// <summary>
    /// Plays the launch effects: muzzle smoke, a camera shake at half lagPower, the start sound and
    /// the camera kick.
    /// </summary>
    public void StartEffects()
    {
        if (startSmokeParticle != null && Owner != null)
        {
            GameObject smoke = Instantiate(startSmokeParticle);
            Gun_TubeSetting tube = Owner.controller.gunTube1;
            // The smoke sits 0.3 units ahead of the fire point along its right axis.
            smoke.transform.position = tube.firePoint.position + tube.firePoint.right * 0.3f;
            smoke.transform.rotation = tube.firePoint.rotation;
            ParticleSystem ps = smoke.GetComponent<ParticleSystem>();
            if (ps != null)
            {
                var main = ps.main;
                main.startRotation3D = true;
                // The particle rotation is mirrored for the right-side tank, so the smoke lines up
                // with a barrel that faces the other way.
                if (Owner.sessionPosition == SessionPosition.Left)
                {
                    main.startRotationZ = -tube.firePoint.rotation.eulerAngles.z * Mathf.Deg2Rad;
                }
                else
                {
                    main.startRotationZ = -(180f - tube.firePoint.rotation.eulerAngles.z) * Mathf.Deg2Rad;
                }
                ps.Play();
            }
            // The smoke object removes itself after 4 s whether or not it had a ParticleSystem.
            Destroy(smoke, 4f);
        }

        GameCamera.P.Shake(lagPower * 0.5f);


        AudioManager.PlayAudioFx(startAudioFx, GetBulletVolume(), 1f, true, 0f);

        GameCamera.P.FireBack(backfireCameraEffect);
    }
    /// <summary>
    /// Returns how far the curve parameter moves this tick. Example for a non-drill shot at time 5:
    /// 0.02 fixed step × speed_p 1 × (1 + 5 × 0.4 = 3) × inheritanceSpeed 1 = 0.06.
    /// </summary>
    private float GetDTtime()
    {
        float output = 1f;
        //drill slower
        if (type == BulletType.Drill)
            if (type == BulletType.Drill)
                if (IsDrilling())
                {
                    //drill part reduce
                    output *= _drillSpeedReducer;
                    //mount reduce	
                    float hillHeight = GameManager.P.hillAdvanceCanvas.WorldPointToHeight_01(lastDrillPoint);
                    // Drilling is slower low on the hill: height 0 gives ×0.4, height 1 gives ×1,
                    // and 0.5 gives ×0.7. This is on top of _drillSpeedReducer.
                    output *= Mathf.Lerp(0.4f, 1f, hillHeight);
                }
        //speed up after
        if (type != BulletType.Drill)
        {
            // Non-drill shots speed up over the flight, because the factor grows with the
            // parameter itself.
            output *= (1f + time * 0.4f);
        }
        return Time.fixedDeltaTime * speed_p * output * inheritanceSpeed;
    }

    /// <summary>
    /// Jumps to the curve parameter closest to wPos and runs one full tick right away, so hit
    /// checks, BulletUpdate and any pending hit are processed at once.
    /// </summary>
    public void MoveToNearTime(Vector3 wPos)
    {
        time = shootingCurve.GetNearTimeFromPos(wPos);
        FixedUpdate();
    }

    /// <summary>
    /// Order per tick: track height, launch once, detect hits at the current time, let subclasses
    /// update, advance time, then resolve a pending hit.
    /// </summary>
    private void FixedUpdate()
    {
        mainTimer += Time.fixedDeltaTime;

        if (hasRoot)
        {
            float height = physicsTransform.position.y;
            if (maxBulletHeight < height)
            {
                maxBulletHeight = height;
            }
        }

        if (!isCallStart)
        {
            isCallStart = true;
            BStart();
        }

        float power_comp = 1f;
        if (type == BulletType.Drill)
            if (type == BulletType.Drill)
                if (IsDrilling())
                {
                    power_comp *= _drillSpeedReducer;
                }

        // Simulation and BulletUpdate both see time before this tick's advance.
        Simulation();
        BulletUpdate(time);
        // Time freezes permanently once isHit is set, and temporarily while paused.
        if (!pause && !isHit)
        {
            time += GetDTtime();
        }

        // A hit detected this tick is resolved here, unless ActionHitYeild is holding it. In that
        // case actionHit stays true and fires on the first tick after the hold is released.
        if (actionHit)
            if (!_actionHitYeild)
            {
                actionHit = false;
                // The velocity passed on is the curve direction scaled by the length of one
                // fixed-step displacement.
                OnHit(_hitPoint, shootingCurve.TimeToDir(time) * GetVelocity().magnitude);
            }

        // drillTimer grows while the shot drills: within 0.3 s of the last hill contact.
        if (mainTimer - lastDrillTime < 0.3f)
        {
            drillTimer += Time.fixedDeltaTime;
        }
    }

    /// <summary>
    /// Overwrites the curve parameter directly; the next tick continues from it.
    /// </summary>
    public void SetTime(float time)
    {
        this.time = time;
    }

    /// <summary>
    /// Flight direction at the current curve parameter.
    /// </summary>
    public Vector3 GetDir()
    {
        return shootingCurve.TimeToDir(time);
    }

    /// <summary>
    /// True within 0.3 s of the last hill contact. For example, contact at mainTimer 1.0 keeps it
    /// true until 1.3.
    /// </summary>
    public bool IsDrilling()
    {
        return mainTimer - lastDrillTime < 0.3f;
    }

    /// <summary>
    /// Only detects a hit and never resolves it. Sources are checked in order — road, hill,
    /// colliders, time limit — and later checks are skipped once one hits.
    /// </summary>
    private void Simulation()
    {
        if (_isHit)
            return;

        if (type == BulletType.classic || type == BulletType.khoshei || type == BulletType.gassBullet || type == BulletType.Drill || type == BulletType.airForceBullet)
        {
            // Road check: if the road's height at the shot's x is at or above the shot, it hits
            // the road at the road point for that x.
            Vector3 pos3d = shootingCurve.TimeToPos(time);
            //way collition
            if (GameManager.P.mainWay.TimeToPos(GameManager.P.mainWay.Pos_ToTime3D_BY_X(pos3d.x)).y >= pos3d.y)
            {
                _hitPoint = GameManager.P.mainWay.TimeToPos(GameManager.P.mainWay.Pos_ToTime3D_BY_X(pos3d.x));
                _hitTag = "Ground";
                _isHit = true;
            }

            //hill collition
            if (!_isHit)
            {
                Vector3 hillHitPoint;
                // Hill check: a ray along the velocity, stretched by 1% so hits at the segment end
                // are not missed.
                if (GameManager.P.hillAdvanceCanvas.RayCastHit(pos3d, GetVelocity() * 1.01f, out hillHitPoint))
                {
                    // A drill inside its time budget carves and continues instead of stopping. The
                    // carve radius shrinks as drilling goes on: 0.1 at first, 0.05 after 2 s.
                    if (type == BulletType.Drill && drillTimer < _drillHitTimerExp)
                    {
                        lastDrillTime = mainTimer;
                        lastDrillPoint = hillHitPoint;
                        GameManager.P.hillAdvanceCanvas.MakeExp(pos3d, GetVelocity() * 1.01f, 0.1f / (1f + drillTimer * 0.5f), new Color(1f, 1f, 1f, 0f));
                        GameManager.P.hillAdvanceCanvas.Apply();
                    }
                    else
                    {
                        _hitTag = "Mount";
                        _hitPoint = hillHitPoint;
                        _isHit = true;
                    }
                }
            }
            RaycastHit hit;
            // Collider check covers the segment from the current point to slightly more than one
            // step ahead.
            Vector2 pos2d = shootingCurve.TimeToPos(time);
            Vector2 nextPos2d = shootingCurve.TimeToPos(time + GetDTtime() * 1.1f);

            if (!_isHit)
            {
                if (Physics.Linecast(pos2d, nextPos2d, out hit))
                {
                    
                    
                    // Tag and transform are recorded for any collider met, even ones the shot
                    // passes through.
                    _hitTag = hit.transform.tag;
                    _hitTransfrom = hit.transform;

                    // Every collider met receives OnHit with the flight direction, whether or not
                    // it stops the shot.
                    hit.transform.SendMessage("OnHit", GetVelocity().normalized, SendMessageOptions.DontRequireReceiver);
                    if (hit.transform.CompareTag("SmallBank") || hit.transform.CompareTag("BigBank")
                      || hit.transform.CompareTag("Balloon"))
                    {
                        _hitPoint = hit.point;
                        _isHit = true;
                    }


                    //tank
                    if (hit.transform.CompareTag("Tank") && hitToTank)
                    {
                        _hitPoint = hit.point;
                        _isHit = true;
                    }
                    if (hit.transform.CompareTag("Shield"))
                    {
                        _hitPoint = hit.point;
                        _isHit = true;
                    }
                    //pickup item
                    if (hit.transform.CompareTag("PickupItem"))
                    {
                        _hitPoint = hit.point;
                        _isHit = true;

                        var pickupItem = hit.transform.GetComponent<PickupItems>();
                        if (pickupItem != null)
                        {
                            Pickup_Item(pickupItem);
                        }


                    }
                    //helicopter

                    if (hit.transform.CompareTag("Helicopter"))
                    {
                        // A helicopter stops the shot only while it is the current one and has not
                        // finished its work.
                        if (GameReferee.P.currentHelicopter != null && !GameReferee.P.currentHelicopter.endWork)
                        {
                            _hitPoint = hit.point;
                            _hitTag = hit.transform.tag;
                            _isHit = true;
                        }


                    }

                }
            }






            // Safety limit: past parameter 50 the shot ends where it is, so it cannot fly forever.
            if (time > 50f)
            {
                _isHit = true;
                _hitPoint = pos3d;
            }


        }



        // Turns this tick's hit into the latched isHit and the pending actionHit, then clears the
        // one-tick flag.
        if (_isHit)
        {
            actionHit = true;
            isHit = true;
            _isHit = false;
        }

    }

    /// <summary>
    /// Marks the shot as a gift; see heliGiftMode for everything this switches off.
    /// </summary>
    public void SetAsFromBox()
    {
        heliGiftMode = true;
    }

    /// <summary>
    /// Resolves an impact. It applies the crater and coin push, effects and destruction, then a
    /// tag-specific payout or tank damage, then the follow-up spawns and the feedback audio. The
    /// destroy call is deferred by Unity, so the rest of the method still runs.
    /// </summary>
    protected void OnHit(Vector3 hitPoint, Vector3 velocity, bool dontDestroy = false)
    {

        Tank hitTank = null;

        float feedback = 0f;
        float louValue = 0f;
        //max height
        if (_exist_shootingCurve)
        {
            // The curve's peak can be higher than any sampled position, so it may raise
            // maxBulletHeight.
            float highestY = shootingCurve.GetHighestPos().y;
            if (highestY > maxBulletHeight)
            {
                maxBulletHeight = highestY;
            }
        }
        //virtual
        OnHitBullet(hitPoint, velocity);


        // The referee keeps the last impact position.
        GameReferee.P.lastBulletPos = hitPoint;

        //exp mount
        if (type == BulletType.wheelBullet)
        {
            // Wheel shots carve straight down at their hit point.
            GameManager.P.hillAdvanceCanvas.MakeExp(hitPoint, Vector3.down * mountDamage, mountDamage, new Color(1f, 1f, 1f, 0f));
        }
        else
        {
            // Other shots carve along the arrival direction, starting mountDamageCenter back from
            // the hit.
            GameManager.P.hillAdvanceCanvas.MakeExp(hitPoint - velocity.normalized * mountDamageCenter, velocity.normalized * mountDamage, mountDamage, new Color(1f, 1f, 1f, 0f));
        }

        //coin

        foreach (GCoin coin in GameReferee.P.gCoins)
        {
            Vector3 direction = (coin.transform.position - hitPoint).normalized;
            float distance = Vector3.Distance(coin.transform.position, hitPoint);
            // Resting coins within 5 units are pushed up and away. The force falls off linearly:
            // 20 at distance 0, 10 at 2.5, and 0 at 5 or more.
            Vector3 force = ((Vector3.up * 2f + direction).normalized) * Mathf.Lerp(20f, 0f, Mathf.InverseLerp(0f, 5f, distance));

            if (force.magnitude > 0f)
            {
                // Only coins that are nearly at rest are pushed, so coins already flying are not
                // pushed again.
                if (coin.GetVelocity().magnitude < 0.1f)
                {
                    coin.PhysicsPoint().AddForce(force);
                }
            }


        }

        // The hill is applied once, after the crater is made.
        GameManager.P.hillAdvanceCanvas.Apply();

        //visual part

        if (expositionParticlePerfab != null)
        {
            // The explosion is parented to the last collider touched, so it moves with that
            // object.
            GameObject exposition = Instantiate(expositionParticlePerfab, hitPoint, Quaternion.identity);
            Destroy(exposition, 10f);
            if (_hitTransfrom)
            {
                exposition.transform.parent = _hitTransfrom;
            }

        }

        if (otherParticlePerfab != null)
        {
            GameObject other = Instantiate(otherParticlePerfab, hitPoint, Quaternion.identity);
            Destroy(other, 10f);
            if (_hitTransfrom)
            {
                other.transform.parent = _hitTransfrom;
            }
        }

        // Destroy is deferred, so the payout and spawn code below still runs on this instance.
        if (!dontDestroy)
        {
            CustomDestroy();
        }

        PlayExplositionAudio();

        GameCamera.P.Shake(expositionShake);


        // Feedback is positive when the event favours the owner tank and negative otherwise.
        // LV_AudioFx turns it into a cue.
        if (_hitTag.Equals("Shield"))
        {
            if (IsOwnerBullet())
            {
                feedback -= 0.5f;
            }
            else
            {
                feedback += 0.5f;
                louValue += 0.5f;
            }
        }
        else if (_hitTag.Equals("Balloon"))
        {
            if (IsOwnerBullet())
            {
                feedback -= 0.5f;
            }
            else
            {
                feedback += 0.5f;
            }
            if (_hitTransfrom)
            {
                Balloon balloon = _hitTransfrom.GetComponent<Balloon>();
                if (balloon)
                {
                    balloon.BulletHit(this);
                }
            }

            // The balloon mission counts only when this shot's Owner is the referee's owner tank.
            if (GameReferee.P.GetOwnerTank() == Owner)
            {
                MissionManager.OnBeatBalloon();
            }
        }
        else if (_hitTag.Equals("Helicopter"))
        {
            if (IsOwnerBullet())
            {
                feedback += 0.5f;
            }
            else
            {
                feedback -= 0.5f;
            }
            if (GameReferee.P.currentHelicopter)
            {
                GameReferee.P.currentHelicopter.BulletHit(this);
            }
        }
        else if (_hitTag.Equals("BigBank"))
        {
            // A bank hit pays the owner the bank's whole value and refunds the weighted cost of a
            // paid shot. Gift shots get nothing.
            if (!heliGiftMode)
            {
                if (IsOwnerBullet())
                {
                    feedback += 0.7f;
                }
                else
                {
                    feedback -= 0.7f;
                }

                if (IsOwnerBullet())
                {
                    MissionManager.OnBeatChestCoin();
                }

                float bigBankCoins = GameReferee.P.GetAllBigBank();
                Owner.health += bigBankCoins;

                AnalyticsManager.DesignEvent(AnalyticsManager.Event.Action, AnalyticsManager.Event.BigChestShot);

                if (!isFree)
                {
                    Owner.health += GetMyCost();
                }
                if (Owner)
                {
                    UICoinMovementManager.CollectCoins((int)bigBankCoins,
                      GameReferee.P.bigBank.transform, Owner.sessionPosition);
                }
            }
        }
        else if (_hitTag.Equals("SmallBank"))
        {
            if (!heliGiftMode)
            {
                if (IsOwnerBullet())
                {
                    feedback += 0.5f;
                }
                else
                {
                    feedback -= 0.5f;
                }

                if (IsOwnerBullet())
                {
                    MissionManager.OnBeatChestCoin();
                }

                float smallBankCoins = GameReferee.P.GetAllSmallBank();
                Owner.health += smallBankCoins;

                AnalyticsManager.DesignEvent(AnalyticsManager.Event.Action, AnalyticsManager.Event.SmallChestShot);

                if (!isFree)
                {
                    Owner.health += GetMyCost();
                }
                if (Owner)
                {
                    UICoinMovementManager.CollectCoins((int)smallBankCoins,
                      GameReferee.P.smallBank.transform, Owner.sessionPosition);
                }

            }
        }
        else
        {
            //calc tank dammages

            float damage = 0f;
            float defended = 0f;

            // Each tank is checked, left first. The loop stops after the first tank that takes
            // damage, so at most one tank is hurt per impact.
            foreach (Tank tank in new Tank[] { GameReferee.P.GetLeftTank().GetTank(), GameReferee.P.GetRightTank().GetTank() })
            {
                //shield collision
                if (tank.IsActiveShield())
                {
                    // A tank with an active shield takes no explosion damage.
                    continue;
                }

                // Only tanks with the player actor type take damage here.
                if (tank.actorType == ActorType.player)
                {
                    float circleSize = tank.circleSize;
                    float distanceX = Mathf.Abs(tank.transform.position.x - hitPoint.x);

                    float maxDistance = circleSize + radiusExplosition;

                    // Falloff uses horizontal distance only. With circleSize 1, radius 4 and
                    // distance 2.5, closeness is 1 − 2.5/5 = 0.5, which damageCurve then maps,
                    // clamped to 0..1.
                    float closeness = 1f - Mathf.Clamp01(distanceX / maxDistance);
                    float damageFactor = Mathf.Clamp01(ShareResource.instance.damageCurve.Evaluate(closeness));

                    // Defence splits the hit. With cost 100, defenceLevel 20 and factor 0.5, the
                    // damage is 40 and 10 is defended.
                    float rawDamage = damageFactor * (GetMyCost() * (1f - tank.defenceLevel / 100f));
                    float defendedDamage = damageFactor * (GetMyCost() * (tank.defenceLevel / 100f));

                    if (Owner != null)
                    {
                        if (tank != Owner)
                        {
                            // Mission credit only for an owner-tank shot that is not a child and
                            // hits the other tank. Gift shots earn the ViaShip variants.
                            if (IsOwnerBullet())
                            {
                                if (!isChild)
                                {
                                    if (rawDamage > 0f)
                                    {
                                        if (!heliGiftMode)
                                        {
                                            MissionManager.OnShotOppoent();
                                            AnalyticsManager.DesignEvent(AnalyticsManager.Event.Action, AnalyticsManager.Event.HeadShot);

                                            // A peak below the headHill height counts as a shot
                                            // from the mount.
                                            if (maxBulletHeight < GameManager.P.headHill.position.y)
                                            {
                                                MissionManager.OnShotOppoentFromMount();
                                            }
                                        }
                                        else
                                        {
                                            MissionManager.OnShotOppoentViaShip();
                                        }

                                    }
                                    // A falloff factor above 0.95 counts as a perfect shot; the
                                    // from-mount check here needs a peak 7 units below headHill.
                                    if (damageFactor > 0.95f)
                                    {
                                        if (!heliGiftMode)
                                        {
                                            MissionManager.OnPerfectShotOpponent();
                                            AnalyticsManager.DesignEvent(AnalyticsManager.Event.Action, AnalyticsManager.Event.PerfectShot);

                                            if (maxBulletHeight < GameManager.P.headHill.position.y - 7f)
                                            {
                                                MissionManager.OnPerfectShotOpponentFromMount();
                                            }
                                        }
                                        else
                                        {
                                            MissionManager.OnPerfectShotOpponentViaShip();
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (rawDamage > 0f)
                    {
                        // Damage and defended amounts are rounded to whole numbers before they are
                        // applied.
                        damage = Mathf.Round(rawDamage);
                        defended = Mathf.Round(defendedDamage);
                        hitTank = tank;
                        hitTank.DeltaDamage(-damage, true);
                        tank.MoveAndShake(moveAndShakeTarget, velocity.normalized);

                        hitTank.SendMessage("FlashEffect", SendMessageOptions.DontRequireReceiver);

                        if (hitTank == GameReferee.P.GetOwnerTank())
                        {
                            feedback -= Mathf.Abs(damageFactor);
                        }
                        else
                        {
                            feedback += Mathf.Abs(damageFactor);
                        }
                        break;
                    }
                }
            }

            bool hitSpecialTarget;
            if (_hitTag.Equals("Balloon") || _hitTag.Equals("Helicopter"))
            {
                hitSpecialTarget = true;
            }
            else
            {
                hitSpecialTarget = false;
            }

            if (hitTank != null)
            {
                //normal pay
                //self damage
                float remainingCost = Mathf.Max(0f, GetMyCost() - damage - defended);
                // remainingCost is the part of the weighted cost not dealt as damage or defended.
                // Example: cost 100, damage 40, defended 10 → 50. Damage to the enemy pays the
                // owner 1× or 2× the damage; a self-hit adds that amount to remainingCost instead.
                if (hitTank.transform != Owner.transform)
                {
                    if (!heliGiftMode)
                    {
                        if (isFree)
                        {
                            Owner.health += damage;
                        }
                        else
                        {
                            Owner.health += damage * 2f;
                        }



                    }

                }
                else
                {
                    if (isFree)
                    {
                        remainingCost += damage;
                    }
                    else
                    {
                        remainingCost += damage * 2f;
                    }

                }

                if (!hitSpecialTarget)
                    if (!heliGiftMode)
                        if (isAddToBank)
                        {
                            // The bank split is 70% to the big bank, rounded, and the rest to the
                            // small bank. Example: 13 → big Round(9.1) = 9, small 4.
                            float bigPart = Mathf.Round(remainingCost * 0.7f);
                            float smallPart = remainingCost - bigPart;
                            GameReferee.P.AddToBigBank(bigPart);
                            GameReferee.P.AddToSmallBank(smallPart);
                        }
            }
            else
            {
                //ground
                bool madeCoins = false;
                // Ground hit within 4.5 units inside either tank's movement-limit marker.
                bool nearEdge = hitPoint.x > GameResourceManager.P.tankMoveRight_LimLeft.position.x - 4.5f
                  || hitPoint.x < GameResourceManager.P.tankMoveLeft_LimRight.position.x + 4.5f;
                bool enemySide = false;
                if (Owner != null)
                    if (Enamy != null)
                    {
                        // Counts as the enemy's side only if the hit is more than 8 units from the
                        // enemy and across headHill from the owner.
                        if (Mathf.Abs(Enamy.transform.position.x - hitPoint.x) > 8f)
                        {
                            if (Owner.sessionPosition == SessionPosition.Left)
                            {
                                if (hitPoint.x > GameManager.P.headHill.position.x)
                                    enemySide = true;
                            }
                            else
                            {
                                if (hitPoint.x < GameManager.P.headHill.position.x)
                                    enemySide = true;
                            }
                        }
                    }
                // An enemy-side edge hit splits the cost: half becomes ground coins, half goes to
                // the banks.
                if (nearEdge && enemySide && !heliGiftMode)
                {
                    float halfCost = GetMyCost() / 2f;
                    if (makeCoins > 0)
                    {
                        //LOU AUDIO
                        if (!IsOwnerBullet())
                        {
                            louValue += 0.5f;
                        }

                        madeCoins = true;
                        // Each coin carries an equal share. Example: halfCost 50 with 5 coins
                        // gives 10 per coin.
                        float coinCost = halfCost / makeCoins;
                        // Seeding from the shot's x makes the coin scatter the same for the same
                        // position. This reseeds Unity's global Random.
                        Random.InitState((int)(transform.position.x * 20));
                        for (int i = 0; i < makeCoins; i++)
                        {
                            GCoin newCoin =
                              Instantiate(GameResourceManager.P.gCoinPerfab, hitPoint + Vector3.up * 0.2f, Quaternion.identity)
                                .GetComponent<GCoin>();
                            newCoin.cost = coinCost;
                            PointPhysics coinPhysics = newCoin.GetComponent<PointPhysics>();
                            coinPhysics.force = Vector3.up *
                              Random.Range(30, 50) + Vector3.right * Random.Range(-2f, 2f);
                            coinPhysics.bounce = Random.Range(0.6f, 0.8f);
                        }

                        if (IsOwnerBullet())
                        {
                            feedback -= 0.8f;
                        }
                        else
                        {
                            feedback += 0.8f;
                        }

                        if (isAddToBank)
                        {
                            float bigPart = Mathf.Round(halfCost * 0.7f);
                            float smallPart = halfCost - bigPart;
                            GameReferee.P.AddToBigBank(bigPart);
                            GameReferee.P.AddToSmallBank(smallPart);
                        }
                    }
                    else
                    {
                        if (isAddToBank)
                        {
                            float bigPart = Mathf.Round(halfCost * 0.7f);
                            float smallPart = halfCost - bigPart;
                            GameReferee.P.AddToBigBank(bigPart);
                            GameReferee.P.AddToSmallBank(smallPart);
                        }
                    }

                }
                else
                {
                    // Any other ground hit puts the full weighted cost into the banks.
                    if (!hitSpecialTarget)
                        if (!madeCoins)
                            if (!heliGiftMode)
                                if (isAddToBank)
                                {
                                    float cost = GetMyCost();
                                    float bigPart = Mathf.Round(cost * 0.7f);
                                    float smallPart = cost - bigPart;
                                    GameReferee.P.AddToBigBank(bigPart);
                                    GameReferee.P.AddToSmallBank(smallPart);
                                }
                }
            }

            //Damage circle
            if (radiusExplosition > 0.01f)
            {
                // Shows a damage circle of the explosion radius and applies the road effect, when
                // the radius is meaningful.
                if (GameManager.P.damageCircle_perfab)
                {
                    GameObject circle = Instantiate(GameManager.P.damageCircle_perfab, hitPoint, Quaternion.identity);
                    circle.SendMessage("SetSize", radiusExplosition, SendMessageOptions.DontRequireReceiver);
                    circle.transform.parent = GameManager.P.mainLayerTransform;
                }

                MainRoad.P.EffectFromPoint(hitPoint, groundDamage, radiusExplosition);
            }


        }

        //make obstacle
        if (makeObstaclePerfabWhenHit != null)
        {
            // Obstacles are placed on the hill point for Mount hits and on the nearest road point
            // otherwise.
            if (!_hitTag.Equals("Balloon"))
                if (!_hitTag.Equals("Helicopter"))
                    if (!_hitTag.Equals("Shield"))
                    {
                        Vector3 obstaclePos;
                        if (_hitTag.Equals("Mount"))
                        {
                            obstaclePos = hitPoint;
                        }
                        else
                        {
                            obstaclePos = GameManager.P.mainWay.NearestPoint3D(hitPoint);
                        }
                        Obstacle obstacle = Instantiate(makeObstaclePerfabWhenHit, obstaclePos, (hasRoot ? physicsTransform : transform).rotation);
                        obstacle.owner = Owner;
                        obstacle.SetUpgrade(upgrade);
                    }
        }

        //make bullet
        if (makeBulletWhenHitPerfab != null)
        {
            // The follow-up bullet snaps to the road only for Ground hits, and uses this shot's
            // physics rotation.
            if (!_hitTag.Equals("Balloon"))
            {
                if (!_hitTag.Equals("Helicopter"))
                {
                    Vector3 bulletPos;
                    if (_hitTag.Equals("Mount"))
                    {
                        bulletPos = hitPoint;
                    }
                    else if (_hitTag.Equals("Ground"))
                    {
                        bulletPos = GameManager.P.mainWay.NearestPoint3D(hitPoint);
                    }
                    else
                    {
                        bulletPos = hitPoint;
                    }
                    BulletBase bullet = Instantiate(makeBulletWhenHitPerfab.gameObject, bulletPos, (hasRoot ? physicsTransform : transform).rotation)
                      .GetComponent<BulletBase>();
                    bullet.Owner = Owner;
                    // The child inherits the peak height, so its own mission checks judge the
                    // whole flight.
                    bullet.maxBulletHeight = maxBulletHeight;
                    bullet.heliGiftMode = heliGiftMode;
                    bullet.SetUpgrade(upgrade);
                }
            }
        }

        //make area bullet
        if (makeAreaBulletPerfabWhenHit != null)
        {
            if (!_hitTag.Equals("Balloon"))
                if (!_hitTag.Equals("Helicopter"))
                    if (!_hitTag.Equals("Shield"))
                        if (hitTank == null)
                        {
                            // Gas shots that hit the hill spawn no area bullet.
                            if (type != BulletType.gassBullet || !_hitTag.Equals("Mount"))
                            {
                                AreaBullet areaBullet = Instantiate(makeAreaBulletPerfabWhenHit,
                                  hitPoint,
                                  Quaternion.identity);
                                areaBullet.owner = Owner;
                                areaBullet.SetUpgrade(upgrade);
                            }
                        }
        }
        //make area bullet second
        if (makeAreaBulletPerfabWhenHit_state2 != null)
        {
            if (!_hitTag.Equals("Balloon"))
                if (!_hitTag.Equals("Helicopter"))
                    if (!_hitTag.Equals("Shield"))
                    {
                        if (type != BulletType.gassBullet || !_hitTag.Equals("Mount"))
                        {
                            AreaBullet areaBulletState2 = Instantiate(makeAreaBulletPerfabWhenHit_state2,
                          hitPoint,
                          Quaternion.identity);
                            areaBulletState2.owner = Owner;
                            areaBulletState2.SetUpgrade(upgrade);
                        }
                    }
        }

        // Audio cues are played once the payout math is done.
        LV_AudioFx(feedback);
        Lou_AudioFx(louValue);
    }


    /// <summary>
    /// Plays one random explosion clip with pitch between 0.9 and 1.1.
    /// </summary>
    protected void PlayExplositionAudio()
    {
        if (expositionAudioFx.Length > 0)
        {
            AudioManager.PlayAudioFx(expositionAudioFx[Random.Range(0, expositionAudioFx.Length)], GetBulletVolume(),
              Random.Range(0.9f, 1.1f), true, 0f);
        }
    }

    /// <summary>
    /// Lerp clamps its factor, so any weighted cost of 1 or more gives volume 0.2 and a cost of 0
    /// gives 0.15.
    /// </summary>
    private float GetBulletVolume()
    {
        return Mathf.Lerp(0.15f, 0.2f, GetMyCost());
    }

    /// <summary>
    /// Feedback above 0.5 plays the second V clip and above 0.1 the first; at or below zero the
    /// same limits on its size pick the L clips. Examples: 0.7 → V[1], −0.3 → L[0], 0.05 → nothing.
    /// </summary>
    private void LV_AudioFx(float feedback)
    {

        if (feedback > 0f)
        {
            if (Mathf.Abs(feedback) > 0.5f)
            {
                //V

                AudioManager.PlayAudioFx(ShareResource.instance.inGame_v_effects[1], 0.3f, 1f, true, 0f);

                return;
            }
            if (Mathf.Abs(feedback) > 0.1f)
            {
                //v
                AudioManager.PlayAudioFx(ShareResource.instance.inGame_v_effects[0], 0.3f, 1f, true, 0f);

                return;
            }
            return;
        }
        if (Mathf.Abs(feedback) > 0.5f)
        {
            //L
            AudioManager.PlayAudioFx(ShareResource.instance.inGame_l_effects[1], 0.3f, 1f, true, 0f);

            return;
        }
        if (Mathf.Abs(feedback) > 0.1f)
        {
            //l
            AudioManager.PlayAudioFx(ShareResource.instance.inGame_l_effects[0], 0.3f, 1f, true, 0f);
        }


    }



    /// <summary>
    /// Plays the single lou cue when louValue exceeds 0.1.
    /// </summary>
    private void Lou_AudioFx(float louValue)
    {
        if (louValue > 0.1f)
        {
            //L
            AudioManager.PlayAudioFx(ShareResource.instance.inGame_lou_effects[0], 0.3f, 1f, true, 0f);

            return;
        }
    }

    /// <summary>
    /// An item already picked up is ignored, so it is collected only once.
    /// </summary>
    private void Pickup_Item(PickupItems pickupItem)
    {

        if (pickupItem != null)
        {

            if (!pickupItem.isPickup)
            {
                pickupItem.Pickup(Owner);
            }


        }

    }


    /// <summary>
    /// Unregisters from the referee, mirroring AddBullet in Awake.
    /// </summary>
    private void OnDestroy()
    {
        GameReferee.P.RemoveBullet(this);
    }

    /// <summary>
    /// Detaches the smoke trail so it outlives the shot for 4 s, then destroys the shot.
    /// </summary>
    public void CustomDestroy()
    {

        if (smokeParticleInstance != null)
        {
            smokeParticleInstance.transform.parent = null;
            Destroy(smokeParticleInstance.gameObject, 4f);
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// Explodes the shot on demand, with zero velocity.
    /// </summary>
    public void Exposition()
    {

        Exposition(Vector3.zero);
    }

    /// <summary>
    /// Explodes at the physics position when the view split exists, otherwise at the root. Setting
    /// _isHit first makes any later Simulation call return early.
    /// </summary>
    public void Exposition(Vector3 velocity)
    {
        _isHit = true;
        if (hasRoot)
        {
            OnHit(physicsTransform.position, velocity);
        }
        else
        {
            OnHit(transform.position, velocity);
        }
    }


    /// <summary>
    /// Override hook, run from Awake once the curve is ready.
    /// </summary>
    public virtual void BulletAwake()
    {
    }

    /// <summary>
    /// Override hook, run at the end of BStart.
    /// </summary>
    public virtual void BulletStart()
    {
    }

    /// <summary>
    /// Override hook, run every tick with the curve parameter before it advances.
    /// </summary>
    public virtual void BulletUpdate(float time)
    {
    }

    /// <summary>
    /// Override hook, run at the start of OnHit before any crater or payout.
    /// </summary>
    public virtual void OnHitBullet(Vector3 hitPoint, Vector3 velosity)
    {
    }

    /// <summary>
    /// Applies the base upgrade, then reads Speed, Damage and AreaDamage values for this level. An
    /// item that is missing leaves its field at its previous value.
    /// </summary>
    public override void SetUpgrade(int upgrade)
    {
        
        base.SetUpgrade(upgrade);

        //extract values
        UpgradableItem.Properties.Item speedItem = properties.upgradeItems.Find(delegate (UpgradableItem.Properties.Item i)
        {
            return i.type == UpgradableItem.Properties.Item.Type.Speed;
        });
        if (speedItem != null)
        {
            speed_p = properties.GetValueUpgrade(speedItem, upgrade);
        }

        UpgradableItem.Properties.Item damageItem = properties.upgradeItems.Find(delegate (UpgradableItem.Properties.Item i)
        {
            return i.type == UpgradableItem.Properties.Item.Type.Damage;
        });
        if (damageItem != null)
        {
            damage_p = properties.GetValueUpgrade(damageItem, upgrade);
        }

        UpgradableItem.Properties.Item areaItem = properties.upgradeItems.Find(delegate (UpgradableItem.Properties.Item i)
        {
            return i.type == UpgradableItem.Properties.Item.Type.AreaDamage;
        });
        if (areaItem != null)
        {
            radiusExplosition = properties.GetValueUpgrade(areaItem, upgrade);
        }

        if (graphic != null)
        {
            if (properties.icon != null)
            {
                graphic.sprite = properties.icon.GetSpriteFromUpgrade(upgrade);
            }
        }
    }


    public float GetTime()
    {
        return time;
    }

    public bool IsHit()
    {
        return isHit;
    }

    public Vector3 FinalHitPoint()
    {
        return _hitPoint;
    }

    public void SetRndSeed(float seed)
    {
        rndSeed = seed;
    }

    /// <summary>
    /// The curve speed is power01 times the game's maximum bullet speed.
    /// </summary>
    public void SetPower(float power01)
    {
        power = power01;

        if (_exist_shootingCurve)
        {
            shootingCurve.speed = power01 * GameManager.P.maxBulletSpeed;
        }
    }

    public float GetPower()
    {
        return power;
    }

    public float GetSpeed()
    {
        return speed_p;
    }



    #region Actions

    public void Play()
    {
        pause = false;
    }

    public void Stop()
    {
        pause = true;
    }

    public void SetAsNetworkBullet()
    {
        fromNetwork = true;
    }

    /// <summary>
    /// True holds a detected hit; false lets it resolve on the next tick.
    /// </summary>
    public void ActionHitYeild(bool holdHit)
    {
        _actionHitYeild = holdHit;
    }

    /// <summary>
    /// Cost is the Damage upgrade value as a percentage of the league's coins. Example: 25 with 200
    /// league coins gives 50. With no Damage item it is 0.
    /// </summary>
    public float GetCost()
    {
        float damage = 0f;
        UpgradableItem.Properties.Item damageItem = properties.upgradeItems.Find(delegate (UpgradableItem.Properties.Item i)
        {
            return i.type == UpgradableItem.Properties.Item.Type.Damage;
        });
        if (damageItem != null)
        {
            damage = properties.GetValueUpgrade(damageItem, upgrade);
        }
        return (damage / 100f) * Match.GetLeagueCoins();
    }

    /// <summary>
    /// Weighted cost used for payouts, damage and volume.
    /// </summary>
    public float GetMyCost()
    {
        return GetCost() * myCostWeight;
    }

    /// <summary>
    /// The physics transform is used when the view split exists.
    /// </summary>
    public Vector3 GetPosition()
    {
        if (hasRoot)
        {
            return physicsTransform.position;
        }
        else
        {
            return transform.position;
        }
    }

    /// <summary>
    /// Per-step displacement over one fixed step of curve parameter, computed as the current point
    /// minus the next one. Without a curve it is zero.
    /// </summary>
    public Vector3 GetVelocity()
    {
        if (_exist_shootingCurve)
        {
            Vector3 nextPos = shootingCurve.TimeToPos(time + Time.fixedDeltaTime);
            Vector3 currentPos = shootingCurve.TimeToPos(time);
            return currentPos - nextPos;
        }
        else
        {
            return Vector3.zero;
        }
    }

    /// <summary>
    /// True when Owner is the tank the referee reports as the owner tank.
    /// </summary>
    private bool IsOwnerBullet()
    {
        if (GameReferee.P.GetOwnerTank() == Owner)
        {
            return true;
        }
        return false;
    }
    #endregion
}
