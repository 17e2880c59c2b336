/*
 * Controls one tank: movement targets, tube angle and power, gun selection and firing, and network
 * sync during online games. Move and MoveTo_xPos clamp a target x into `xTimePos` and stamp the
 * change time. Update uses those timestamps to send position and tube-angle frames while it is the
 * owner's turn. Fire branches on the ammo's gun type, either spawning a bullet or starting a
 * power-up, and records the shot in the referee's network data. The NET_ methods replay received
 * frames without sending anything back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TankController : MonoBehaviour
{
    /// <summary>
    /// Target x position for the tank; queued network positions and Set_XPositionForce also write
    /// it.
    /// </summary>
    public float xTimePos;

    private Tank tank;
    public Gun_TubeSetting gunTube1;
    public string currentGun;

    [HideInInspector] public TankAi ai;
    /// <summary>
    /// Velocity sign seen in the previous Update, used to detect direction reversals.
    /// </summary>
    float lastMoveSign;

    float lastChangeXPos_time;
    float syncPosTimer;
    float syncAngleTimer;
    float lastChangeAngle_time;

    /// <summary>
    /// True once the stop of the latest move has been reported; MoveTo_xPos clears it.
    /// </summary>
    bool onStopMoveEvent = true;
    bool onStopAngleEvent = true;

    [HideInInspector] public float moveSpeed = 12;

    /// <summary>
    /// FIFO of x targets received from the network, consumed one at a time by _IE_NET_SetxTimePos.
    /// </summary>
    List<float> bufferTimePos = new List<float>();

    bool _IE_NET_SetxTimePos_isRunning = false;
    private void Awake()
    {
        tank = this.GetComponent<Tank>();
        ai = GetComponent<TankAi>();

    }

    private void Start()
    {
    }

    #region SetGun
    /// <summary>
    /// Sends a SELECT_GUN frame only in an online game on the owner's turn; NET_SetGun sets the
    /// same field without sending.
    /// </summary>
    public void SetGun(string name)
    {
        currentGun = name;

        if (GameManager.P.IsOnlineGame() && GameReferee.P.IsOwnerTurn())
        {
            DataFrame df = new DataFrame();
            df.body = "SELECT_GUN";
            df.SetValue("gunName", name);
            df.SetValue("sessionPosition", GetTank().sessionPosition.ToString());
            Match.SendFrame(df);
        }
    }

    public void NET_SetGun(string name)
    {
        currentGun = name;
    }
    #endregion

    #region controll
    private void Update()
    {
        if (GameManager.P.isMenu == false)
        {
            #region Send_XPos

            // Position sync runs only online, on the owner's turn and while input is enabled;
            // otherwise the timer resets, so the first periodic send waits a full second.
            if (GameManager.P.IsOnlineGame() && GameReferee.P.IsOwnerTurn() && GameManager.P.canUse)
            {
                syncPosTimer += Time.deltaTime;

                // A stop is reported once, 0.2 s after the last MoveTo_xPos call.
                bool isStopEvent = Time.time - lastChangeXPos_time > 0.2f && onStopMoveEvent == false;
                // While moving, the position is resent at most about once per second.
                bool isMoveing = syncPosTimer > 1.0f && GetTank().IsMoveing();

                // A reversal of direction also triggers an immediate send.
                float moveSign = Mathf.Sign(tank.GetVelosity());
                bool isChangeSign = moveSign != 0 && lastMoveSign != moveSign;
                lastMoveSign = moveSign;

                if (isStopEvent || isMoveing || isChangeSign)
                {
                    DataFrame df = new DataFrame();
                    df.body = "SYNC_TANK_POS";
                    df.SetValue("xPos", GetTank().GetXPos());
                    df.SetValue("fromTank", GetTank().sessionPosition.ToString());
                    Match.SendFrame(df);
                }

                if (isStopEvent)
                { onStopMoveEvent = true; }

                if (isMoveing)
                { syncPosTimer = 0; }
            }
            else
            {
                syncPosTimer = 0;
            }

            #endregion

            #region Send_TubeAngle
            if (GameManager.P.IsOnlineGame() && GameReferee.P.IsOwnerTurn() && GameManager.P.canUse)
            {
                syncAngleTimer += Time.deltaTime;

                // Tube angle syncs the same way: once 0.2 s after the last change, and every 0.2 s
                // while the tube moves. Each frame also carries the timer, power and session side.
                bool isStopEvent = Time.time - lastChangeAngle_time > 0.2f && onStopAngleEvent == false;
                bool isTurning = syncAngleTimer > 0.2f && GetTank().IsMoveTubeV();

                if (isStopEvent || isTurning)
                {
                    DataFrame df = new DataFrame();
                    df.body = "SYNC_TANK_TUBE";
                    df.SetValue("angle", GetTank().GetTubeAngle());
                    df.SetValue("time", GetTank().enterpolateTimerSource);
                    df.SetValue("power", GetTank().GetPower());
                    df.SetValue("fromTank", GetTank().sessionPosition.ToString());
                    Match.SendFrame(df);
                }

                if (isStopEvent)
                { onStopAngleEvent = true; }

                if (isTurning)
                { syncAngleTimer = 0; }
            }
            else
            {
                syncAngleTimer = 0;
            }
            #endregion
        }
    }

    /// <summary>
    /// Adds the tank's own z rotation before forwarding; a 30° request on a tank rotated 10° passes
    /// 40°. Also arms the angle stop event.
    /// </summary>
    public void SetTubeAngleWorld(float angle, float atTime, bool force)
    {
        lastChangeAngle_time = Time.time;
        onStopAngleEvent = false;
        tank.SetTubeAngle(angle + this.transform.eulerAngles.z, atTime, force);
    }

    public void SetTubeAngle(float angle, float atTime, bool force)
    {
        lastChangeAngle_time = Time.time;
        onStopAngleEvent = false;
        tank.SetTubeAngle(angle, atTime, force);
    }

    public void SetPower(float power, float atTime)
    {
        tank.SetPower(power, atTime);
    }
    #endregion
    public bool IsOwnerTank()
    {
        return GameReferee.P.GetOwnerTank() == GetTank();
    }

    #region Fire
    /// <summary>
    /// The network data is reset first, so it never carries a previous shot. Only the last branch
    /// returns a bullet; AirForce, Drone, Shield and unknown ammo return null. Power-up branches
    /// count a use only for the owner tank.
    /// </summary>
    public BulletBase Fire(Vector3 pos, Quaternion rot, float power, string ammoName, int upgradeLevel)
    {
        BulletBase bullet = null;

        GameReferee.P.Reset_NetworkGameData();
        Ammo ammo = AmmoManager.GetAmmo(ammoName);
        if (ammo != null)
        {
            //Send Fire
            if (GameManager.P.IsOnlineGame() && GameReferee.P.IsOwnerTurn())
            {
                // Shared fire parameters, matching the keys NET_Fire reads on the receiving side.
                GameReferee.P._network_game_data.SetValue("Time", Time.fixedTime);
                GameReferee.P._network_game_data.SetValue("Fire_Position", pos);
                GameReferee.P._network_game_data.SetValue("Fire_Rotation", rot);
                GameReferee.P._network_game_data.SetValue("Fire_AmmoName", ammoName);
                GameReferee.P._network_game_data.SetValue("Fire_Power", power);
                GameReferee.P._network_game_data.SetValue("Fire_AmmoUpgrade", upgradeLevel);
            }

            if (ammo.gunType == GunType.AirForce)
            {
                if (GameManager.P.IsOnlineTowPlayer() && GameReferee.P.IsOwnerTurn())
                {
                    GameReferee.P._network_game_data.SetValue("FIRE", "True");
                    GameReferee.P._network_game_data.SetValue("AIR_FORCE_ATTACT", "True");
                    GameReferee.P._network_game_data.SetValue("AIR_FORCE_UPGRADE", upgradeLevel);
                }

                AirForce airForce = AirForce.MakeNewAirforce(upgradeLevel, ammo);
                airForce.AttactFromTank(GetTank());

                if (IsOwnerTank())
                {
                    MissionManager.OnUsePowerUp();
                }
            }
            else if (ammo.gunType == GunType.Drone)
            {
                if (GameManager.P.IsOnlineGame() && GameReferee.P.IsOwnerTurn())
                {
                    GameReferee.P._network_game_data.SetValue("FIRE", "True");
                    GameReferee.P._network_game_data.SetValue("DRONE_ATTACT", "True");
                    GameReferee.P._network_game_data.SetValue("DRONE_UPGRADE", upgradeLevel);
                }

                Drone.MakeNewDrone(GetTank(), ai.GetEnamyTank(), upgradeLevel, ammo);

                if (IsOwnerTank())
                {
                    MissionManager.OnUsePowerUp();
                }
            }
            else if (ammo.gunType == GunType.Shield)
            {
                // Shield sends no network frame here; it only sets referee buffer fields and shows
                // the shield.
                GameReferee.P.shieldBuffer = true;
                GameReferee.P.shieldBuffer_Shield_Upgrade = upgradeLevel;

                tank.ShieldShow(upgradeLevel);

                if (IsOwnerTank())
                {
                    MissionManager.OnUsePowerUp();
                }
            }
            else
            {
                // The plain-shot branch also records the tank position, angle, angle timer and
                // power; NET_Fire applies TankPos before firing.
                if (GameManager.P.IsOnlineTowPlayer() && GameReferee.P.IsOwnerTurn())
                {
                    GameReferee.P._network_game_data.SetValue("FIRE", "True");
                    GameReferee.P._network_game_data.SetValue("TankPos", this.GetTank().GetXPos());
                    GameReferee.P._network_game_data.SetValue("FireAngle", this.GetTank().GetTubeAngle());
                    GameReferee.P._network_game_data.SetValue("AngleTime", this.GetTank().enterpolateTimerSource);
                    GameReferee.P._network_game_data.SetValue("FirePower", this.GetTank().GetPower());
                }

                bullet = tank.Fire(ammo, upgradeLevel, pos, rot, power);
            }
        }
        else
        {
            Debug.Log("No selected gun");
        }

        return bullet;
    }

    public BulletBase Fire()
    {
        Ammo ammo = GetCurrentAmmo();
        // Fires from the gun spine's pose with the current power; with no current ammo it passes a
        // null name and upgrade 0.
        return Fire(gunTube1.gunSpine.position, gunTube1.gunSpine.rotation, tank.GetPower(), ammo?.ammoName, ammo?.upgradeLevel ?? 0);
    }

    public BulletBase Fire(int upgradeLevel)
    {
        Ammo ammo = GetCurrentAmmo();
        return Fire(gunTube1.gunSpine.position, gunTube1.gunSpine.rotation, tank.GetPower(), ammo?.ammoName, upgradeLevel);
    }
    #endregion
    #region networks
    public void NET_Fire(DataFrame packet)
    {
        // Reads the fields Fire stored, snaps the tank to the sender's position, and adopts the
        // packet as the referee's network data.
        Vector3 firePosition = packet.GetVector3("Fire_Position");
        Quaternion fireRotation = packet.GetQuaternion("Fire_Rotation");
        string fireAmmoName = packet.GetString("Fire_AmmoName");
        float firePower = packet.GetFloat("Fire_Power");
        int fireAmmoUpgrade = packet.GetInt("Fire_AmmoUpgrade");

        tank.SetForceX(packet.GetFloat("TankPos"));

        GameReferee.P._network_game_data = packet;

        Ammo ammo = AmmoManager.GetAmmo(fireAmmoName);
        // Uses NET_SetGun so selecting the gun does not echo a SELECT_GUN frame.
        NET_SetGun(fireAmmoName);
        tank.NET_Fire(ammo, firePosition, fireRotation, firePower, fireAmmoUpgrade);
    }
    #endregion

    #region MOVE

    public void Move(float sign)
    {
        // Input is clamped to ±1 and scaled to 10 units per second; sign 1 at deltaTime 0.02 gives
        // 0.2.
        float moveDelta = Time.deltaTime * (Mathf.Clamp(sign, -1, 1) * 10);

        tank.lastMoveTime = Time.time;
        tank.lastMoveSign = sign;

        if (tank.currentAreaBullet)
        {
            moveDelta *= tank.currentAreaBullet.tankSpeedMul;
        }

        // The delta is subtracted, so a positive sign moves toward smaller x: from 5 to 4.8 in the
        // example.
        MoveTo_xPos(tank.GetXPos() - moveDelta);
    }

    /// <summary>
    /// Outside the menu, clamps the target to the side's range and between the nearest obstacle
    /// points. In the menu, x passes through unclamped.
    /// </summary>
    public void MoveTo_xPos(float x)
    {
        if (!GameManager.P.isMenu)
        {
            float tankSize = GetTank().circleSize;

            if (GetTank().sessionPosition == SessionPosition.Left)
            {
                // Limits are inset by the tank's circle size so the whole tank stays inside.
                x = Mathf.Clamp(
                    x,
                    GameResourceManager.P.tankMoveLeft_LimLeft.position.x + tankSize,
                    GameResourceManager.P.tankMoveLeft_LimRight.position.x - tankSize);
            }
            else
            {
                x = Mathf.Clamp(
                    x,
                    GameResourceManager.P.tankMoveRight_LimLeft.position.x + tankSize,
                    GameResourceManager.P.tankMoveRight_LimRight.position.x - tankSize);
            }
            //Prevent move in obsatcell
            float curX = tank.GetPosition().x;
            // Sentinels apply when no obstacle lies on that side of the tank.
            float lessObsMax = -100000;
            float greatObsMin = 100000;

            // Finds the closest obstacle endpoint on each side of the current x. With curX 2,
            // points at −1 and 4, and tankSize 0.5, x is clamped to [−0.5, 3.5].
            foreach (var obstacle in GameReferee.P.obstacles)
            {
                Vector2 obstaclePoint = obstacle.aPoint.position;
                if (obstaclePoint.x < greatObsMin && obstaclePoint.x > curX)
                    greatObsMin = obstaclePoint.x;
                if (obstaclePoint.x > lessObsMax && obstaclePoint.x < curX)
                    lessObsMax = obstaclePoint.x;

                obstaclePoint = obstacle.bPoint.position;
                if (obstaclePoint.x < greatObsMin && obstaclePoint.x > curX)
                    greatObsMin = obstaclePoint.x;
                if (obstaclePoint.x > lessObsMax && obstaclePoint.x < curX)
                    lessObsMax = obstaclePoint.x;
            }

            x = Mathf.Clamp(x, lessObsMax + tankSize, greatObsMin - tankSize);
        }

        // Every call, clamped or not, arms the stop event read by Update.
        onStopMoveEvent = false;
        lastChangeXPos_time = Time.time;

        xTimePos = x;

    }

    /// <summary>
    /// Queues the target and starts the replay coroutine only if it is not already running, so at
    /// most one drains the queue.
    /// </summary>
    public void NET_SetxTimePos(float x)
    {
        bufferTimePos.Add(x);

        if (!_IE_NET_SetxTimePos_isRunning)
            StartCoroutine(_IE_NET_SetxTimePos());
    }

    /// <summary>
    /// Applies targets in arrival order and holds each until the tank is within 0.01 of it,
    /// checking every physics step.
    /// </summary>
    IEnumerator _IE_NET_SetxTimePos()
    {
        _IE_NET_SetxTimePos_isRunning = true;

        while (bufferTimePos.Count > 0)
        {
            float targetX = bufferTimePos[0];
            bufferTimePos.RemoveAt(0);
            xTimePos = targetX;

            while (Mathf.Abs(tank.GetXPos() - targetX) > 0.01f)
            {
                yield return new WaitForFixedUpdate();
            }
        }
        _IE_NET_SetxTimePos_isRunning = false;
    }

    /// <summary>
    /// Sets the tank's target directly and refreshes it, skipping the queue and clamping.
    /// </summary>
    public void Set_XPositionForce(float x)
    {
        xTimePos = x;
        tank.xTimePos = xTimePos;
        tank.Refresh();

    }

    #endregion

    public Ammo GetCurrentAmmo()
    {
        return AmmoManager.GetAmmo(currentGun);
    }

    public Tank GetTank()
    {
        return tank;
    }

    public void OnMyTurn()
    {
    }
}

/// <summary>
/// Serializable gun entry: name, gun type and prefab.
/// </summary>
[System.Serializable]
public class GUN_Setting
{
    public string name;
    public GunType type;
    public GameObject prefab;

    public GameObject Getprefab()
    {
        return prefab;
    }
}
/// <summary>
/// Serializable gun tube: fire point, rotating spine, and default angle limits −6 and 120.
/// </summary>
[System.Serializable]
public class Gun_TubeSetting
{
    public Transform firePoint;
    public Transform gunSpine;

    public float minAngle = -6;
    public float maxAngle = 120;
}
