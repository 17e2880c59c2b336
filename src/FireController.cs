using UnityEngine;

/// <summary>
/// The player's aim and fire input. A drag that starts on the current tank aims it: the barrel
/// points along the drag and the drag's length sets the power, both handed to the tank the way
/// Tutorial_drag_and_fire does. Outside a drag the held angle and power follow the tank, so they
/// also show an AI, network or tutorial aim. UI_FireController only reads them back.
/// </summary>
public class FireController : MonoBehaviour
{
    public static FireController P;

    /// <summary>
    /// Keeps every aim curve on screen even while no one is aiming; tutorials set it.
    /// </summary>
    public static bool ForceShow;

    /// <summary>
    /// Follows the current tank's gun spine at the held power: the path the shot would take now.
    /// </summary>
    public Shooting shooting;
    public Sprite arrow_sprite;

    /// <summary>
    /// Counts the aim as on target whatever its path; a tutorial sets it once the aim is accepted.
    /// </summary>
    public bool forceGreen;

    /// <summary>
    /// Copied for each curve viewer; its dotSample carries the dot's SpriteRenderer.
    /// </summary>
    public FireWayPreview curveViewer_perfab;

    // A drag must start within 20% of the screen height from the tank; 35% of it is full power.
    const float GrabRadius = 0.2f;
    const float FullPowerDrag = 0.35f;
    // The aim is green when the path comes within 2 units of the opponent and not within 4 of the
    // balloon, the same margins the AI uses.
    const float GreenDistance = 2f;
    const float BalloonRadius = 4f;

    FireWayPreview fireWay;
    float normalProgressIntensity;
    bool working;
    bool dragging;
    bool ballonIgnore;
    Vector3 dragStart;
    float angle;
    float power;

    void Awake()
    {
        P = this;
        ForceShow = false;
        fireWay = MakeShootingCurveViewer(shooting);
        normalProgressIntensity = fireWay.progressIntensity;
    }

    void Update()
    {
        if (!IsInPlay())
        {
            return;
        }

        TankController tank = GameReferee.P.GetCurrentTank();
        ReadDrag(tank);

        if (!dragging)
        {
            angle = tank.GetTank().GetTubeAngle();
            power = tank.GetTank().GetPower();
        }
    }

    void LateUpdate()
    {
        if (!IsInPlay())
        {
            return;
        }

        Gun_TubeSetting gunTube = GameReferee.P.GetCurrentTank().gunTube1;
        shooting.SetPosition(gunTube.gunSpine.position);
        shooting.SetRotation(gunTube.gunSpine.rotation);
        // Change also sets the shooting's speed from the power and its offset along the barrel.
        fireWay.Change(power, gunTube.gunSpine.rotation, gunTube.gunSpine.position, arrow_sprite,
            Vector3.Distance(gunTube.gunSpine.position, gunTube.firePoint.position));

        if (working)
        {
            fireWay.Show();
        }
        else
        {
            fireWay.Hide();
        }
    }

    bool IsInPlay()
    {
        return GameReferee.P != null && GameReferee.P.GameRefereeIsStarted();
    }

    /// <summary>
    /// Only the local player's own turn takes a drag: input must be allowed and the tank not a bot.
    /// Letting go, or losing input, ends the aim.
    /// </summary>
    void ReadDrag(TankController tank)
    {
        bool canAim = GameManager.P.CanUse() && !tank.ai.isBot;

        if (!dragging)
        {
            if (canAim && Input.GetKeyDown(KeyCode.Mouse0) && IsOnTank(tank, Input.mousePosition))
            {
                dragStart = Input.mousePosition;
                Work(true);
                dragging = true;
            }
            return;
        }

        if (!canAim || !Input.GetKey(KeyCode.Mouse0))
        {
            Work(false);
            return;
        }

        Aim(tank, Input.mousePosition - dragStart);
    }

    bool IsOnTank(TankController tank, Vector3 screenPos)
    {
        Vector3 tankPos = GameCamera.P.mainCam.WorldToScreenPoint(tank.GetTank().GetPosition());
        return Vector2.Distance(new Vector2(tankPos.x, tankPos.y), new Vector2(screenPos.x, screenPos.y)) < Screen.height * GrabRadius;
    }

    /// <summary>
    /// The elevation is measured from the ground toward the enemy and kept in the tube's
    /// minAngle..maxAngle; the tube angle is that elevation for the right tank and 180 minus it
    /// for the left one, the values the readout turns back into the elevation.
    /// </summary>
    void Aim(TankController tank, Vector3 drag)
    {
        if (drag.magnitude < 1f)
        {
            return;
        }

        Tank body = tank.GetTank();
        // The reversed camera looks from behind, so the screen's x is the world's -x.
        float x = GameManager.P.reverseCam ? -drag.x : drag.x;
        if (body.sessionPosition == SessionPosition.Right)
        {
            x = -x;
        }

        float elevation = Mathf.Atan2(drag.y, x) * Mathf.Rad2Deg;
        // A drag past the back of the allowed arc goes to the nearer of its two ends.
        if (elevation < (tank.gunTube1.minAngle + tank.gunTube1.maxAngle) / 2f - 180f)
        {
            elevation += 360f;
        }
        elevation = Mathf.Clamp(elevation, tank.gunTube1.minAngle, tank.gunTube1.maxAngle);

        float newAngle = body.sessionPosition == SessionPosition.Right ? elevation : 180f - elevation;
        float newPower = Mathf.Clamp01(drag.magnitude / (Screen.height * FullPowerDrag));

        if (Mathf.Approximately(newAngle, angle) && Mathf.Approximately(newPower, power))
        {
            return;
        }
        angle = newAngle;
        power = newPower;

        // Each change is a new key after the last one, set at once (force) as the tutorial hand does.
        body.enterpolateTimerSource += Mathf.Max(Time.deltaTime, 0.001f);
        tank.SetPower(power, body.enterpolateTimerSource);
        tank.SetTubeAngle(angle, body.enterpolateTimerSource, true);
    }

    /// <summary>
    /// True while the player is aiming; the camera scroll and the move slider wait for it.
    /// </summary>
    public void Work(bool work)
    {
        working = work;
        if (!work)
        {
            dragging = false;
        }
    }

    public bool IsWorking()
    {
        return working;
    }

    /// <summary>
    /// Tube angle as handed to Tank.SetTubeAngle.
    /// </summary>
    public float GetAngle()
    {
        return angle;
    }

    /// <summary>
    /// Power from 0 to 1.
    /// </summary>
    public float GetPower()
    {
        return power;
    }

    /// <summary>
    /// Ends the aim and fires the current tank with its selected gun (UIManager.Fire selects it),
    /// after showing the shot's power and angle on that player's info.
    /// </summary>
    public void Fire()
    {
        TankController tank = GameReferee.P.GetCurrentTank();
        Work(false);

        if (tank.GetCurrentAmmo() == null)
        {
            Debug.Log("No selected gun");
            return;
        }

        if (UIManager.P != null)
        {
            // Same numbers as the aim readout: power scaled by 1.02, angle as the elevation.
            Tank body = tank.GetTank();
            float elevation = body.sessionPosition == SessionPosition.Left ? 180 - angle : angle;
            UIManager.P.SetLastFireInfo(body.sessionPosition,
                (int)(Mathf.Clamp01(power * 1.02f) * 100) + "%",
                (int)elevation + "<sup><size=140%>o");
        }

        tank.Fire();
    }

    /// <summary>
    /// Green when the current aim would reach the opponent: the path (up to where it meets the
    /// ground) passes within 2 units of it, does not dip under the hill top between them and, unless
    /// the tutorial ignores it, keeps 4 units from the balloon.
    /// </summary>
    public static bool IsGreen()
    {
        if (P.forceGreen)
        {
            return true;
        }

        Shooting path = P.shooting;
        Vector3 target = GameReferee.P.GetUnCurrentTank().GetTank().GetPosition();

        float time = path.GetNearTimeFromPos(target);
        ShootingHitPoint ground = path.GetHitPoint();
        if (ground != null && ground.time < time)
        {
            time = ground.time;
        }
        if (Vector3.Distance(path.TimeToPos(time), target) >= GreenDistance)
        {
            return false;
        }

        Vector3 hill = GameManager.P.headHill.position;
        Vector3 start = path.GetThreadPosition();
        if ((start.x - hill.x) * (target.x - hill.x) < 0 && path.GetNearestHitPoint(hill).y < hill.y)
        {
            return false;
        }

        if (!P.ballonIgnore && GameReferee.P.currentBalloon != null)
        {
            Vector3 center = GameReferee.P.currentBalloon.center.position;
            if (Vector3.Distance(path.GetNearestHitPoint(center), center) < BalloonRadius)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// A new curve of dots that draws the given path; the viewer borrows the Shooting, and the
    /// caller destroys the viewer's object when done.
    /// </summary>
    public static FireWayPreview MakeShootingCurveViewer(Shooting shooting)
    {
        FireWayPreview viewer = Instantiate(P.curveViewer_perfab);
        viewer.shooting = shooting;
        return viewer;
    }

    /// <summary>
    /// How much of the player's aim curve is drawn (path time up to 2 × intensity).
    /// </summary>
    public static void SetProgressIntensity(float intensity)
    {
        P.fireWay.progressIntensity = intensity;
    }

    /// <summary>
    /// Leaving tutorial mode drops the tutorial's aim aids: the forced green, the ignored balloon
    /// and a shortened aim curve.
    /// </summary>
    public static void SetTutorialMode(bool isTut)
    {
        if (!isTut)
        {
            P.forceGreen = false;
            P.ballonIgnore = false;
            P.fireWay.progressIntensity = P.normalProgressIntensity;
        }
    }

    /// <summary>
    /// While set, the balloon does not stop the aim from turning green.
    /// </summary>
    public static void Tutorial_BallonIgnore(bool ignore)
    {
        P.ballonIgnore = ignore;
    }
}
