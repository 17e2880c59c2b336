/*
 * Animates a tank on 2D terrain each physics step, on top of the logical x position held by
 * TankController. Start seeds the displayed x, the wheel particles and the first keys of the tube
 * angle and power curves. FixedUpdate eases the displayed x toward the controller's x and samples
 * the ground at three points to get slope and height. It drives body position, rotation, lean and
 * recoil through Util.Spring and derives a velocity used for audio, wheel particles and mission
 * progress. SetTubeAngle and SetPower add keys to AnimationCurves that are played back through
 * enterpolateSimTimer, which LateUpdate also uses to pose the gun spine and place the wheels.
 */
using System;
using System.Collections;
using UnityEngine;


public class Tank : Vehicle
{
    /// <summary>
    /// LateUpdate places wheel n at wheelOffset plus n times wheelDistance along
    /// rtlTransform.right, lifted wheelRadius above the path; with the defaults the first wheel
    /// sits 1.5 out and the second 1.9.
    /// </summary>
    public float wheelRadius = 0.4f;
    public float wheelDistance = 0.4f;
    public float wheelOffset = 1.1f;

    /// <summary>
    /// A distance the body is raised along the slope normal in FixedUpdate, not a spring constant.
    /// </summary>
    public float heightSpring = 0.5f;
    /// <summary>
    /// Damping and strength passed to Util.Spring for the body height; the next pairs do the same
    /// for body and view rotation and for headSpin.
    /// </summary>
    public float spring_height = 25;
    public float damp_height = 5;

    public float spring_rotation = 12;
    public float damp_rotation = 3;

    public float spring_head = 12;
    public float damp_head = 3;

    /// <summary>
    /// Scales velosity into degrees of lean on viewTransform.
    /// </summary>
    public float velocityBodyRotation = 0.7f;

    /// <summary>
    /// xTimePos is the displayed x that trails controller.xTimePos; angle holds the tube angle in
    /// internal form, which is the raw value for the Right side and -tubeAngle - 180 for the Left.
    /// </summary>
    public float xTimePos;
    public float angle;
    float currentTubeAngle;
    [HideInInspector]
    public TankController controller;

    public Transform headSpin;

    public Transform viewTransform;

    Transform _transform;

    /// <summary>
    /// Turned 0 or 180 degrees about Y each step so it faces the enemy; its right vector is the
    /// tank's forward direction.
    /// </summary>
    public Transform rtlTransform;

    public int defenceLevel { get; set; }

    private bool isMoveing { get; set; }


    /// <summary>
    /// Makes the first FixedUpdate snap height and x to their targets instead of springing from
    /// zero.
    /// </summary>
    bool firstFrame = true;
    public float fuelTanker = 1;

    public SocketInstance wheelParticleBack;
    public SocketInstance wheelParticleFront;

    public SocketInstance wheelTrail;

    [HideInInspector]
    public TankUpgrade tankUpgrade { get; set; }

    /// <summary>
    /// Keys are placed at sim times and read back at enterpolateSimTimer, so remote tanks can
    /// replay aiming in step with the received times.
    /// </summary>
    public AnimationCurve tubeAngleAnimationCurve = new AnimationCurve();
    public AnimationCurve tubePowerAnimationCurve = new AnimationCurve();

    public Tank_Wheel[] wheels;

    /// <summary>
    /// Previous xTimePos, used to derive velosity at the end of each FixedUpdate.
    /// </summary>
    float lastPositionX;
    public AreaBullet currentAreaBullet { get; set; }
    float lastAngle;

    TankShield currentShield;
    /// <summary>
    /// Positive when xTimePos decreases, because it is computed as last minus current.
    /// </summary>
    float velosity;

    private float tubeSpeed { get; set; }

    public SessionPosition sessionPosition;
    float velosityTubeAngle;

    AudioSource audioSource;

    float angleSpringTemp { get; set; }

    fireData fData;

    void Start()
    {
        tubeSpeed = 250f;
        audioSource = GetComponent<AudioSource>();
        controller = GetComponent<TankController>();
        tankUpgrade = GetComponent<TankUpgrade>();
        _transform = transform;

        xTimePos = controller.xTimePos;

        lastPositionX = xTimePos;

        xFinal = xTimePos;

        if (wheelParticleFront)
        {
            wheelParticleFront_0 = wheelParticleFront.Find<ParticleSystem>("particle" + 0);
            wheelParticleFront_1 = wheelParticleFront.Find<ParticleSystem>("particle" + 1);
        }

        if (wheelParticleBack)
        {
            wheelParticleBack_0 = wheelParticleBack.Find<ParticleSystem>("particle" + 0);
            wheelParticleBack_1 = wheelParticleBack.Find<ParticleSystem>("particle" + 1);
        }

        if (wheelParticleFront_0)
        {
            var main = wheelParticleFront_0.main;
            main.startColor = GameManager.P.tanckWheelParticleColor;
        }
        if (wheelParticleFront_1)
        {
            var main = wheelParticleFront_1.main;
            main.startColor = GameManager.P.tanckWheelParticleColor;
        }
        if (wheelParticleBack_0)
        {
            var main = wheelParticleBack_0.main;
            main.startColor = GameManager.P.tanckWheelParticleColor;
        }
        if (wheelParticleBack_1)
        {
            var main = wheelParticleBack_1.main;
            main.startColor = GameManager.P.tanckWheelParticleColor;
        }

        wheelParticleFront_0_e = wheelParticleFront_0 != null;
        wheelParticleFront_1_e = wheelParticleFront_1 != null;
        wheelParticleBack_0_e = wheelParticleBack_0 != null;
        wheelParticleBack_1_e = wheelParticleBack_1 != null;


        // Left stores startAngle - 360, so 40 becomes -320, which is the same Z rotation as 40.
        float startAngle = GameManager.P.isMenu ? 25 : 40;
        if (sessionPosition == SessionPosition.Right)
        {
            this.angle = startAngle;
        }
        else
        {
            this.angle = startAngle - 360;
        }

       
        // A key at time 0 gives Evaluate a value before any SetTubeAngle call.
        tubeAngleAnimationCurve.AddKey(new Keyframe(0, angle));
        controller.gunTube1.gunSpine.localEulerAngles = new Vector3(0, 0, angle);
        // With atTime 0, SetPower replaces a lone existing key, so this sets the starting power to
        // 0.3.
        SetPower(0.3f, 0);

        if (wheelTrail && wheelTrail.GetInstanceComponent<TrailRenderer>())
        {
            wheelTrail.GetInstanceComponent<TrailRenderer>().material.SetColor("_TintColor", GameManager.P.tankWheelTrailColor);
        }

    }
    /// <summary>
    /// Runs one extra simulation step outside Unity's physics loop, so springs, timers and velosity
    /// advance by another fixedDeltaTime.
    /// </summary>
    public void Refresh()
    {
        FixedUpdate();
    }
    /// <summary>
    /// AnimationCurve keys are kept sorted by time, so the last key's time is the end of the
    /// recorded aiming; an empty curve gives 0.
    /// </summary>
    public float GetTubeCurveLenght()
    {
        if (tubeAngleAnimationCurve.length > 0)
            return tubeAngleAnimationCurve[tubeAngleAnimationCurve.length - 1].time;
        else
            return 0;
    }
    public float enterpolateTimerSource;
    float enterpolateSimTimer;

    void FixedUpdate()
    {

        // Volume targets 0.01 + |v| * 0.07, clamped to 0.2, and pitch targets 0.9 + |v| * 0.1,
        // clamped to 1.35; at v = 2 these are 0.15 and 1.1, then both are smoothed by Lerp.
        audioSource.volume = Mathf.Lerp(audioSource.volume, Mathf.Clamp(0.01f + Mathf.Abs(GetVelosity() * 0.07f), 0, 0.2f), Time.fixedDeltaTime * 5);
        audioSource.pitch = Mathf.Lerp(audioSource.pitch, Mathf.Clamp(0.9f + Mathf.Abs(GetVelosity() * 0.1f), 0f, 1.35f), Time.fixedDeltaTime * 10);

        rtlTransform.localRotation = Quaternion.Euler(0, sessionPosition == SessionPosition.Left ? 0 : 180, 0);

        if (!GameManager.P.isMenu)
        {
            // The local owner's tank in an online game jumps one second past the last key so its
            // own aiming shows at once; other tanks replay toward the end at real-time speed.
            if (GameManager.P.IsOnlineGame() && GameReferee.P.GetOwnerTank() == this)
            {
                enterpolateSimTimer = GetTubeCurveLenght() + 1;
            }
            else
            {
                enterpolateSimTimer = Mathf.MoveTowards(enterpolateSimTimer, GetTubeCurveLenght(), Time.fixedDeltaTime);
            }
        }

        if (GameManager.P.isMenu)
        {
            // Easing speed is controller.moveSpeed in the menu, tankSpeedMul * 2 under an area
            // bullet, and otherwise 6 units per second.
            xTimePos = Mathf.MoveTowards(xTimePos, controller.xTimePos, Time.fixedDeltaTime * controller.moveSpeed);
        }
        else if (currentAreaBullet)
        {
            xTimePos = Mathf.MoveTowards(xTimePos, controller.xTimePos, Time.fixedDeltaTime * currentAreaBullet.tankSpeedMul * 2);
        }
        else
        {
            xTimePos = Mathf.MoveTowards(xTimePos, controller.xTimePos, Time.fixedDeltaTime * 6);
        }

        Vector3 nearestPosOnGround = GameManager.P.GetNearestAndUpperXToGround(xTimePos);

        // Ground is sampled 1.7 to each side of the tank and one unit above it; the line between
        // the outer samples gives the slope.
        Vector3 downPos = GameManager.P.GetNearestPointToGround(nearestPosOnGround - Vector3.right * 1.7f + Vector3.up);
        Vector3 midPos = GameManager.P.GetNearestPointToGround(nearestPosOnGround + Vector3.up);
        Vector3 upPos = GameManager.P.GetNearestPointToGround(nearestPosOnGround + Vector3.right * 1.7f + Vector3.up);

        Vector3 forward = (upPos - downPos).normalized;


        Vector3 slopeAngles = Quaternion.LookRotation(forward, Vector3.up).eulerAngles;

        // Crossing forward with -Z gives the slope normal; for flat ground forward (1,0,0) gives
        // up (0,1,0).
        Vector3 up = Vector3.Cross(forward, -Vector3.forward);



        nearestPosOnGround += up * heightSpring;

        nearestPosOnGround.z = 0;

        // The result is 0.35 of downPos, 0.35 of upPos and 0.3 of midPos, raised by heightSpring
        // along the normal, which smooths small bumps under the middle.
        Vector3 targetPos = Vector3.Lerp(
                                            Vector3.Lerp(downPos, midPos, .3f),
                                            Vector3.Lerp(upPos, midPos, .3f),
                                        0.5f
                                            ) + up * heightSpring;


        heightFinal = Util.Spring(heightFinal, targetPos.y, ref heightSpringTemp, damp_height, spring_height);
        if (firstFrame)
        {
            heightFinal = targetPos.y;
            heightSpringTemp = 0;
        }
        xFinal = Util.Spring(xFinal, targetPos.x, ref xSpringTemp, 17, 20);
        if (firstFrame)
        {
            xFinal = targetPos.x;
            xSpringTemp = 0;
        }
        // Recoil offsets spring toward targets that Shake and MoveAndShake push and that decay
        // toward zero further down in this method.
        heightFinalFire = Util.Spring(heightFinalFire, heightFinalFireTarget, ref heightSpringTempFire, 9, 60);
        xFinalFire = Util.Spring(xFinalFire, xFinalFireTarget, ref xSpringFireTemp, 9, 20);
        xRFinalFire = Util.Spring(xRFinalFire, xRFinalFireTarget, ref xRSpringFireTemp, 6, 60);
        _transform.position = new Vector3(xFinal, heightFinal, 0);
        // LookRotation's Euler angles are re-mapped so the body pitches about Z with the slope.
        _transform.rotation = Util.SpringRotation(_transform.rotation, Quaternion.Euler(slopeAngles.z, slopeAngles.y - 90, -slopeAngles.x), ref angleTempMain, damp_rotation, spring_rotation);

        // sideSign mirrors recoil and lean for the left-side tank, so both sides recoil away from
        // the enemy.
        float sideSign = sessionPosition == SessionPosition.Left ? 1 : -1;
        viewTransform.localRotation = Util.SpringRotation(viewTransform.localRotation, Quaternion.Euler(0, 0, (-velosity * velocityBodyRotation - xRFinalFire) * sideSign), ref angleTemp, damp_rotation, spring_rotation);
        viewTransform.localPosition = new Vector3(xFinalFire * sideSign, heightFinalFire, 0);

        // The head tilts by 0.2 degrees per unit of velosity, mirrored for the Left side.
        float headAngle = velosity * (sessionPosition == SessionPosition.Left ? -1 : 1) * 0.2f;

        headSpin.localRotation = Util.SpringRotation(headSpin.localRotation, Quaternion.Euler(0, 0, headAngle), ref angleTempHead, damp_head, spring_head);

        // currentTubeAngle smooths the curve value, and its change per step gives
        // velosityTubeAngle for IsMoveTubeV.
        currentTubeAngle = Mathf.Lerp(currentTubeAngle, tubeAngleAnimationCurve.Evaluate(enterpolateSimTimer), Time.fixedDeltaTime * 35);
        velosityTubeAngle = (currentTubeAngle - lastAngle) / Time.fixedDeltaTime;
        lastAngle = currentTubeAngle;


        if (!GameManager.P.isMenu && GameReferee.P != null)
        {
            foreach (var coin in GameReferee.P.gCoins)
            {
                // A coin is picked up within circleSize + 1.5 of the tank, but only once its
                // GetTimer exceeds 0.3.
                if (Vector3.Distance(coin.transform.position, transform.position) <= circleSize + 1.5f && coin.GetTimer() > 0.3f)
                {
                    coin.Pickup(this);
                }
            }
        }

        if (currentShield != null)
        {
            currentShield.Move(transform.position);
        }


        // Recoil targets fall back to zero at rates 3, 8 and 7, so a hit settles after a short
        // sway.
        heightFinalFireTarget = Mathf.Lerp(heightFinalFireTarget, 0, Time.fixedDeltaTime * 3);
        xFinalFireTarget = Mathf.Lerp(xFinalFireTarget, 0, Time.fixedDeltaTime * 8);
        xRFinalFireTarget = Mathf.Lerp(xRFinalFireTarget, 0, Time.fixedDeltaTime * 7);

        // The tap term is included and the sign is flipped for the Right side; front particles
        // then emit above 0.01 and back particles below -0.01.
        float wheelVelocity = (GetVelosity() + GetVelocityP()) * (sessionPosition == SessionPosition.Left ? 1 : -1);


        if (!GameManager.P.isMenu)
        {
            if (GameManager.P.canUse)
            {
                // Each step reports |v| * 0.01 to missions, and only for the owner tank.
                float distanceMoved = Mathf.Abs(GetVelosity()) * 0.01f;

                if (controller.IsOwnerTank() && distanceMoved > 0)
                {
                    MissionManager.OnMoveTank(distanceMoved);
                }
            }
        }


        if (wheelParticleFront_0_e)
        {
            var emission = wheelParticleFront_0.emission;
            emission.enabled = wheelVelocity > 0.01f;
        }
        if (wheelParticleFront_1_e)
        {
            var emission = wheelParticleFront_1.emission;
            emission.enabled = wheelVelocity > 0.01f;
        }
        if (wheelParticleBack_0_e)
        {
            var emission = wheelParticleBack_0.emission;
            emission.enabled = wheelVelocity < -0.01f;
        }
        if (wheelParticleBack_1_e)
        {
            var emission = wheelParticleBack_1.emission;
            emission.enabled = wheelVelocity < -0.01f;
        }

        firstFrame = false;

        
        // Measured after all other work, so the next step's audio, particles and lean use this
        // step's movement.
        velosity = (lastPositionX - xTimePos) / Time.fixedDeltaTime;
        lastPositionX = xTimePos;

        isMoveing = Mathf.Abs(GetVelosity()) > 0.001f;
    }
    [HideInInspector]
    public float lastFirePower = 0f;
    [HideInInspector]
    public float lastMoveTime = 0;
    [HideInInspector]
    public float lastMoveSign = 0;
    float shootingCurveOffsetDistance;
    /// <summary>
    /// Records power, spawns the ammo prefab, tags the bullet with this tank and the AI's shooting
    /// offset, tells GameReferee a tank gun fired, turns off game input and returns the bullet.
    /// </summary>
    public BulletBase Fire(Ammo ammo, int upgrade, Vector3 firePoint, Quaternion fireRot, float power)
    {
        lastFirePower = power;

        BulletBase bullet = Instantiate(ammo.GetPrefab(), firePoint, fireRot).GetComponent<BulletBase>();
        bullet.SetUpgrade(upgrade);
        bullet.SetPower(power);
        bullet.Owner = this;
        bullet.SetBulletOffset(controller.ai.shootingSim.offset);
        GameReferee.P.OnFire(this, GunType.TankGun);
        GameReferee.P.GameInput_Off();
        return bullet;
    }
    /// <summary>
    /// The same spawn path for a shot received over the network; it marks the bullet as a network
    /// bullet and returns nothing.
    /// </summary>
    public void NET_Fire(Ammo ammo, Vector3 pos, Quaternion rot, float power, int fireUpgrade)
    {
        lastFirePower = power;
        GameObject bulletObject = UnityEngine.GameObject.Instantiate((ammo.GetPrefab()).gameObject, pos, rot);
        BulletBase bullet = bulletObject.GetComponent<BulletBase>();
        bullet.SetUpgrade(fireUpgrade);
        bullet.SetPower(power);
        bullet.Owner = this;
        bullet.SetBulletOffset(controller.ai.shootingSim.offset);
        bullet.SetAsNetworkBullet();
        GameReferee.P.OnFire(this, GunType.TankGun);
        GameReferee.P.GameInput_Off();
        Debug.Log("NET_Fire");
    }
    /// <summary>
    /// With power 1 the height target drops by 1, and x and rotation get random jitter of up to 0.2
    /// and 2.
    /// </summary>
    public void Shake(float power)
    {
        heightFinalFireTarget -= 1 * power;
        xFinalFireTarget -= (UnityEngine.Random.Range(-0.2f, 0.2f)) * power;
        xRFinalFireTarget -= (UnityEngine.Random.Range(-2f, 2f)) * power;
    }
    /// <summary>
    /// Projects dir onto up and right; dir (1,0,0) with power 1 adds 2 to the x target, 8 to the
    /// rotation target and nothing to height. Nothing happens without a fire point.
    /// </summary>
    public void MoveAndShake(float power,Vector3 dir)
    {
        if (controller.gunTube1.firePoint != null)
        {

            var yDot = Vector3.Dot(Vector3.up, dir);
            var xDot = Vector3.Dot(Vector3.right, dir);

            heightFinalFireTarget += yDot * 0.3f * power;
            xFinalFireTarget += xDot * 2 * power;
            xRFinalFireTarget += xDot * 8 * power;

        }
    }
    public void MoveAndShake(float power, Vector3 dir, float delay)
    {
        StartCoroutine(_MoveAndShakeWait(power, dir, delay));
    }

    /// <summary>
    /// Waits through Util.FIXED_WAIT, then applies the same push as the immediate overload.
    /// </summary>
    IEnumerator _MoveAndShakeWait(float power, Vector3 dir, float delay)
    {
        yield return Util.FIXED_WAIT(delay);
        MoveAndShake(power, dir);
    }

    void LateUpdate()
    {
        // Wheels are only updated while the body or its springs are still moving.
        if (IsVisualMoveing())
        {
            float wheelOffsetSum = 0;
            foreach (var item in wheels)
            {
                wheelOffsetSum += wheelDistance;

                Vector3 wheelPos = transform.position + rtlTransform.right * (wheelOffsetSum + wheelOffset);

                wheelPos.y = GameManager.P.mainWay.NearestXPoint3D(wheelPos.x).y + wheelRadius;

                wheelPos.z = 0;
                item.SetPostion(wheelPos);
                // The spin is (offset + xTimePos) * -120, so the wheels turn as the displayed x
                // changes.
                item.SetRot((wheelOffsetSum + xTimePos) * -120f);
            }
        }

        if (controller.gunTube1.firePoint != null)
        {
            // The spine uses the raw curve value here, not the smoothed currentTubeAngle.
            controller.gunTube1.gunSpine.localEulerAngles = new Vector3(0, 0, tubeAngleAnimationCurve.Evaluate(enterpolateSimTimer));
        }
    }

    /// <summary>
    /// The shield is mirrored in X for the Right side; unlike ShieldShow, this path does not call
    /// ShieldShow on the new shield.
    /// </summary>
    public void ShieldShow_Net(int upgrade)
    {
        if (currentShield == null)
        {
            currentShield = Instantiate(ShareResource.GetShieldPrefab(upgrade), transform.position, Quaternion.identity);
            var localScale = currentShield.transform.localScale;

            if (sessionPosition == SessionPosition.Right)
            {
                currentShield.transform.localScale = new Vector3(-localScale.x, localScale.y, 1);
            }
            else
            {
                currentShield.transform.localScale = new Vector3(localScale.x, localScale.y, 1);
            }

            currentShield = currentShield.GetComponent<TankShield>();
        }
    }

    public void ShieldShow(int upgrade = 0)
    {
        if (currentShield == null)
        {
            currentShield = Instantiate(ShareResource.GetShieldPrefab(upgrade), transform.position, Quaternion.identity);

            var localScale = currentShield.transform.localScale;

            if (sessionPosition == SessionPosition.Right)
            {
                currentShield.transform.localScale = new Vector3(-localScale.x, localScale.y, 1);
            }
            else
            {
                currentShield.transform.localScale = new Vector3(localScale.x, localScale.y, 1);
            }

            currentShield.ShieldShow();
        }
    }



    /// <summary>
    /// Creates a shield from GameResourceManager's prefab when none exists, then activates it.
    /// </summary>
    public void ShieldActive()
    {
        if (currentShield == null)
        {
            GameObject shieldObject = Instantiate(GameResourceManager.P.perfab_TankShield);
            currentShield = shieldObject.GetComponent<TankShield>();
            currentShield.ShieldActive();
        }
        else
        {
            currentShield.ShieldActive();
        }
    }

    public bool IsActiveShield()
    {
        return currentShield != null && currentShield.IsShieldActive();
    }

    public float GetXPos()
    {
        return xTimePos;
    }
    public Vector3 GetPosition()
    {
        return _transform.position;
    }
    /// <summary>
    /// Left mapping: tubeAngle 45 gives -225. AnimationCurve.AddKey does not add a key at a time
    /// that already has one.
    /// </summary>
    public void SetTubeAngle(float tubeAngle, float atTime, bool force)
    {
        float targetAngle;
        if (sessionPosition == SessionPosition.Left)
        {
            targetAngle = -tubeAngle - 180;
        }
        else
        {
            targetAngle = tubeAngle;
        }



        angle = targetAngle;

        tubeAngleAnimationCurve.AddKey(new Keyframe(atTime, angle));

        // The timer is kept within 5 of the curve end, so playback lags by at most 5 seconds of
        // keys.
        enterpolateSimTimer = Mathf.Clamp(enterpolateSimTimer, GetTubeCurveLenght() - 5, GetTubeCurveLenght());

        // force jumps playback to the end and poses the spine now, with no smoothing.
        if (force)
        {
            enterpolateSimTimer = Mathf.Max(enterpolateSimTimer, GetTubeCurveLenght());
            currentTubeAngle = angle;
            velosityTubeAngle = 0;
            angleSpringTemp = 0;
            controller.gunTube1.gunSpine.localEulerAngles = new Vector3(0, 0, angle);
        }
    }
    /// <summary>
    /// A lone key at time 0 is removed first so the starting power can be replaced; otherwise
    /// AddKey would reject a second key at 0.
    /// </summary>
    public void SetPower(float power, float atTime)
    {
        if (atTime == 0 && tubePowerAnimationCurve.length == 1)
        {
            tubePowerAnimationCurve.RemoveKey(0);
        }

        tubePowerAnimationCurve.AddKey(new Keyframe(atTime, power));
    }
    public float GetPower()
    {
        return tubePowerAnimationCurve.Evaluate(enterpolateSimTimer);
    }
    /// <summary>
    /// Returns false when the mapped angle gives a value of 90 to 300 from 90 minus the angle; for
    /// the right side, tubeAngle = 0 gives 90 and is rejected.
    /// </summary>
    public bool TubeAngleCheack(float tubeAngle)
    {
        bool can = true;
        float mappedAngle = angle;
        if (sessionPosition == SessionPosition.Left)
        {
            mappedAngle = -tubeAngle - 180;
        }
        else
        {
            mappedAngle = tubeAngle;
        }
        float fromVertical = -(mappedAngle - 90);
        if (!(fromVertical > 300 || fromVertical < 90))
        {
            can = false;
        }
        return can;
    }
    /// <summary>
    /// The inverse of the Left mapping: -225 gives back 45.
    /// </summary>
    public float GetTubeAngle()
    {
        if (sessionPosition == SessionPosition.Right)
        {
            return angle;
        }
        else
        {
            return -angle - 180f;
        }
    }
    public bool IsMoveing()
    {
        return Mathf.Abs(GetVelosity()) > 0.0003f;
    }
    /// <summary>
    /// Also true while height, recoil or lean springs are settling, so LateUpdate keeps posing the
    /// wheels until the body is still.
    /// </summary>
    public bool IsVisualMoveing()
    {
        return Mathf.Abs(heightSpringTemp) > .001f || Mathf.Abs(xSpringFireTemp) > .0001f || Mathf.Abs(xRSpringFireTemp) > .0001f || (angleTemp).magnitude > .1f || IsMoveing();
    }
    /// <summary>
    /// True while playback has not yet reached the last tube key.
    /// </summary>
    public bool IsMoveTube()
    {
        return GetTubeCurveLenght() >= enterpolateSimTimer + .001f;
    }
    public bool IsMoveTubeV()
    {
        return Mathf.Abs(velosityTubeAngle) > 0.001f;
    }
    public float GetVelosity()
    {
        return velosity;
    }
    /// <summary>
    /// For 0.1 seconds after lastMoveTime this returns ±0.1 by the sign of lastMoveSign, so a short
    /// tap still spins wheels and particles.
    /// </summary>
    public float GetVelocityP()
    {
        return Time.time - lastMoveTime < 0.1f ? Mathf.Sign(lastMoveSign) * 0.1f : 0;
    }

    /// <summary>
    /// A hit from another tank reactivates an existing shield; the tank's own shots do not.
    /// </summary>
    public void OnAirForceFromTank(Tank shooter)
    {
        if (currentShield != null && shooter != this)
        {
            currentShield.ShieldActive();
        }
    }
    public void OnFireTank(Tank shooter)
    {
        if (currentShield != null && shooter != this)
        {
            currentShield.ShieldActive();
        }
    }

    /// <summary>
    /// A dead tank ignores turns; an active shield closes after 1 second, then the controller and
    /// AI are told.
    /// </summary>
    public void OnMyTurn()
    {
        if (isDeath)return;

        if (currentShield != null && currentShield.IsShieldActive())
        {
            StartCoroutine(CloseShield());
        }

        if (controller != null)
            controller.OnMyTurn();

        if (controller != null && controller.ai != null)
        {
            controller.ai.OnMyTurn();
        }
    }
    public void OnEndMyTurn()
    {
        if (isDeath) return;

        if (controller != null && controller.ai != null)
        {
            controller.ai.OnEndMyTurn();
        }
    }

    /// <summary>
    /// Moves both the displayed and controller x at once, so there is no easing between them.
    /// </summary>
    public void SetForceX(float x)
    {
        xTimePos = x;
        controller.xTimePos = x;
        _transform.position = new Vector3(x, heightFinal, 0);
    }

    /// <summary>
    /// Hides the shield after 1 second and drops the reference, so a later ShieldShow creates a new
    /// one.
    /// </summary>
    IEnumerator CloseShield()
    {
        yield return Util.FIXED_WAIT(1);
        currentShield.ShieldHide();
        currentShield = null;
    }

    public Vector3 GetForward()
    {
        return rtlTransform.right;
    }


    /// <summary>
    /// Null checks are cached in Start so FixedUpdate tests plain bools.
    /// </summary>
    bool wheelParticleBack_0_e;
    bool wheelParticleBack_1_e;
    bool wheelParticleFront_0_e;
    bool wheelParticleFront_1_e;

    ParticleSystem wheelParticleBack_0;
    ParticleSystem wheelParticleBack_1;

    ParticleSystem wheelParticleFront_0;
    ParticleSystem wheelParticleFront_1;

    float heightSpringTemp;
    float heightFinal;

    float xSpringTemp;
    float xFinal;

    /// <summary>
    /// For each recoil channel: a target, a spring velocity and the sprung result.
    /// </summary>
    float heightFinalFireTarget;
    float heightSpringTempFire;//temp
    float heightFinalFire;//final spring result

    float xFinalFireTarget;
    float xSpringFireTemp;//temp
    float xFinalFire;//final spring result

    float xRFinalFireTarget;
    float xRSpringFireTemp;//temp
    float xRFinalFire;//final spring result

    /// <summary>
    /// Spring state for SpringRotation on the body, viewTransform and headSpin.
    /// </summary>
    Vector3 angleTempMain;
    Vector3 angleTemp;
    Vector3 angleTempHead;
}

/// <summary>
/// Holds one shot's prefab, spawn pose, power, a network flag and a DataFrame packet.
/// </summary>
public class fireData
{
    public bool isNet;
    public GameObject perfab;
    public Vector3 pos;
    public Quaternion rot;
    public float power;
    public DataFrame packet;
}
