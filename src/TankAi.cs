/*
 * Drives a computer-controlled tank through its turn once SetAsBot has switched it on. OnMyTurn
 * starts AI_MAIN, which scores candidate actions (power-ups, helicopter, the two banks, firing at
 * the enemy), makes one movement step on its first pass and runs the chosen action on its second.
 * Aiming goes through SimulateShooting, which sweeps barrel angles and powers on the shootingSim
 * trajectory and stores the winner in lastShotData. AI_FIRE then fires that shot with the ammo
 * that SetGun last recorded in selectAmmo. Damage and turn callbacks also send throttled chat
 * messages, and most choices draw on the shared UnityEngine.Random state, which several methods
 * reseed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Does nothing until SetAsBot sets isBot, because every turn and damage callback checks that flag
/// first.
/// </summary>
public class TankAi : AiBase
{
    //powerUp_shield
    [SerializeField]
    public string powerUp_shield;
    /// <summary>
    /// Rolled in AI_INIT when the level offers a shield, and cleared in AI_MAIN the first time the
    /// shield is used.
    /// </summary>
    public bool shield_exist;
    /// <summary>
    /// Passed to ShieldShow_Net, and used by AI_FIRE when the fired ammo's gunType is Shield.
    /// </summary>
    int shield_upgradeLevel;

    //powerUp_airForce
    [SerializeField]
    public string powerUp_airForce;
    /// <summary>
    /// Set by a difficulty-weighted roll in AI_INIT and cleared when the POWER_UP_AIRFOECE action
    /// fires it. While it is true, that action keeps a non-zero weight.
    /// </summary>
    public bool airforce_exist;
    int airforce_upgradeLevel;

    //power_drone
    [SerializeField]
    public string powerUp_drone;

    /// <summary>
    /// Set the same way as airforce_exist and cleared when POWER_UP_DRONE fires.
    /// </summary>
    public bool drone_exist;
    int drone_upgradeLevel;


    //spec Guns
    [Space(20)]
    [SerializeField]
    public string drillGun;
    /// <summary>
    /// freeGun is added to the weighted ammo lists without a CanUseGun check, so it stays available
    /// whatever the tank's health. drillGun fills 100 entries of every bank list.
    /// </summary>
    [SerializeField]
    public string freeGun;
    [Space(20)]
    string lightGun; int lightGun_upgradeLevel;
    string mediumGun; int mediumGun_upgradeLevel;
    string heavyGun; int heavyGun_upgradeLevel;
    /// <summary>
    /// A value of -1 means no damage since the end of the last AI_MAIN. OnDamaged stores the
    /// absolute damage here, and any value above 0.0001 forces AI_MOVE_TO_BESTPOINT to move.
    /// </summary>
    float onLastDamaged = -1f;
    [Space(20)]
    public Shooting shootingSim;
    TankController tankController;
    Tank tank;
    /// <summary>
    /// Cleared and refilled on each pass of the AI_MAIN loop, so weights never carry over between
    /// passes.
    /// </summary>
    private List<AI_STATES_CLASS> states = new List<AI_STATES_CLASS>();
    public float angle;
    public bool isBot = false;
    /// <summary>
    /// Set when AI_MAIN starts. It is cleared just before a shot is fired, or by FixedUpdate when
    /// the referee pauses the timer.
    /// </summary>
    public bool isWorking { get; private set; }
    public Transform testPoint;
    public int level;
    string stateName = string.Empty;
    /// <summary>
    /// Kept in 0..1 by the clamp in SetAsBot. Most Lerp weights in this class use it as their t.
    /// </summary>
    public float aI_Difficlty = 0.5f;
    float _aI_Difficlty { get {
            return aI_Difficlty;
        } }
    /// <summary>
    /// Stays null until the first SimulateShooting call, which is why AI_CHANGE_ANGLE_POWER checks
    /// it before use.
    /// </summary>
    SimShootData lastShotData;
    bool isProcessingAi;

    /// <summary>
    /// Every instance starts as an idle non-bot. Only SetAsBot turns bot behaviour on.
    /// </summary>
    private void Awake()
    {
        isBot = false;
        isWorking = false;
    }
    /// <summary>
    /// Stores the distance from the gun spine to the fire point in the simulator. SimulateShooting
    /// later places the simulator at the spine position.
    /// </summary>
    void Start()
    {
        tankController = GetComponent<TankController>();
        tank = GetComponent<Tank>();
        shootingSim.offset = Vector3.Distance(tank.controller.gunTube1.gunSpine.position, tank.controller.gunTube1.firePoint.position);
    }

    /// <summary>
    /// Returns the result of the latest SimulateShooting call, or null if there has been none.
    /// </summary>
    public SimShootData GetSimShootData()
    {
        return lastShotData;
    }
    /// <summary>
    /// Sweeps the angle range for this tank's side one step at a time. For each angle, a worker
    /// thread tries powers from 0.4 to maxPower and scores every path that passes the hill and
    /// balloon rules, while this coroutine waits until the thread ends. The best score wins. Unless
    /// onlySimulate is set, the real barrel is then moved to the best aim, and the result is always
    /// written to lastShotData.
    /// </summary>
    public IEnumerator SimulateShooting(Vector3 targetPos, AiSimType type, float mistake, bool onlySimulate = false, bool deterministic = false)
    {
        if (deterministic)
        {
            // Reseeding the global generator makes the angle step, the power weight and the aiming
            // jitter repeat from call to call.
            Random.InitState(100);
        }

        Debug.Log("mistake" + mistake);
        Vector3 targetPosClone = targetPos;
        // The miss offset moves only the aim point, and only along x. For example, a target at x
        // 12 with mistake -2 is aimed at x 10. The hill test further down still uses the unshifted
        // targetPos.
        targetPosClone.x += (mistake);
        shootingSim.SetPosition(tankController.gunTube1.gunSpine.position);
        float bestPower = 0f;
        float bestAngle = 0f;
        // Starting at -1000 lets the first acceptable sample win. If no sample is acceptable,
        // bestAngle and bestPower stay 0 and bestSamplePos stays 100 units below the origin, so
        // isFail is normally true.
        float maxH = -1000f;
        float nearDis = 10000000f;
        float horizontal = 0f;
        Quaternion bestRot = Quaternion.identity;
        Vector3 bestPos = Vector3.zero;
        Vector3 startPoint = this.transform.position;
        Vector3 headHill = GameManager.P.headHill.position;
        int existBalloon = GameReferee.P.currentBalloon ? 1 : 0;
        Vector3 balloonPoint = Vector3.zero;
        if (existBalloon == 1)
        {
            balloonPoint = GameReferee.P.currentBalloon.center.position;
        }
        Transform shootingSimTransform = shootingSim.transform;
        Vector3 bestSamplePos = Vector3.down * 100f;

        float fromAngle = 0f, toAngle = 0.0f;
        // A left-side tank sweeps from -90 to 10 and a right-side tank from -10 to 90. Each angle
        // is turned by 90 before it is applied, so a sweep angle of -45 becomes a local Z rotation
        // of 45.
        if (GetMySessionPosition() == SessionPosition.Left)
        {
            fromAngle = -90f; toAngle = 10.0f;
        }
        else
        {
            fromAngle = -10f; toAngle = +90.0f;
        }

        // The step length varies between 1 and 1.1 so the sampled angles differ on each call. A
        // step of 1.05 over the 100-degree range gives 96 angles.
        float rndDeltaAngle = Random.Range(1f, 1.1f);


        // Used only for DontHitToMountAndBaloon scoring, where it subtracts from the score in
        // proportion to power. A larger value pushes the choice toward softer shots.
        float powerRnd_H_weight = Random.Range(0.3f, 8);
        float maxPower;
        // Air targets and banks are tried only up to 0.8 of the maximum bullet speed.
        if (type == AiSimType.AirObject || type == AiSimType.Bank)
        {
            maxPower = 0.8f;
        }
        else
        {
            maxPower = 1f;
        }

        bool existProcess = false;

        rndDeltaAngle *= Mathf.Sign(toAngle - fromAngle);
        for (float angle = fromAngle; angle <= toAngle; angle += rndDeltaAngle)
        {
            // The simulator must be rotated before the worker starts, because GetNearestHitPoint
            // inside the thread reads this orientation.
            shootingSim.SetLocalRotation(Quaternion.Euler(0f, 0f, angle + 90f));

            if (type == AiSimType.Bank || type == AiSimType.AirObject)
            {
                // Gives 1 when the barrel points along world x and 0 when it points straight up.
                // Bank scoring rewards flatter barrels with this value.
                horizontal = Mathf.Abs(Vector3.Dot(Vector3.right, shootingSimTransform.right));
            }

            bool isEnded = false;
            // The closure shares maxH, bestPower, bestAngle, nearDis and bestSamplePos with the
            // coroutine. The coroutine reads them only after isEnded turns true.
            System.Threading.Thread th = new System.Threading.Thread(() =>
            {
                isEnded = false;
                // With maxPower 1 this tries about 31 powers in 0.02 steps, and with 0.8 about 21.
                for (float p = 0.4f; p <= maxPower; p += 0.02f)
                {
                    float h = 0;
                    shootingSim.speed = p * GameManager.P.maxBulletSpeed;

                    // near is the point of the simulated path closest to the shifted aim point,
                    // and nearDistance is the miss.
                    Vector3 near = shootingSim.GetNearestHitPoint(targetPosClone);
                    float nearDistance = Vector3.Distance(targetPosClone, near);
                    bool isAcceptable = true;

                    // Applies only when the shooter and the target lie on opposite sides of the
                    // hill top. A path whose point nearest the top is below top y + 0.4 (from the
                    // left) or top y + 1 (from the right) is rejected. For example, with the top
                    // at y 5 and the shooter on the left, a path passing at y 5.3 is rejected.
                    if (type == AiSimType.DontHitToMountAndBaloon || type == AiSimType.AirObject)
                    {
                        Vector3 pathNearHill = shootingSim.GetNearestHitPoint(headHill);
                        if (startPoint.x < headHill.x && pathNearHill.y < (headHill.y + 0.4f) && headHill.x < targetPos.x)
                        {
                            isAcceptable = false;
                        }

                        if (startPoint.x > headHill.x && pathNearHill.y < (headHill.y + 1f) && headHill.x > targetPos.x)
                        {
                            isAcceptable = false;
                        }
                    }

                    if (type == AiSimType.DontHitToMountAndBaloon || type == AiSimType.AirObject)
                    {
                        if (existBalloon == 1)
                        {
                            // Any path that passes within 4 units of the balloon centre is
                            // rejected.
                            Vector3 pathNearBalloon = shootingSim.GetNearestHitPoint(balloonPoint);
                            float balloonDistance = Vector3.Distance(pathNearBalloon, balloonPoint);
                            if (balloonDistance < 4f)
                            {
                                isAcceptable = false;
                            }
                        }
                    }

                    if (isAcceptable)
                    {
                        // The closeness term is 4 for a direct hit, 2 for a 10-unit miss and 0
                        // from 20 units out. For example, a Bank shot with p 0.6, horizontal 0.8
                        // and a 5-unit miss scores 3 + 1.62 + 1.2 = 5.82.
                        h = Mathf.InverseLerp(20f, 0f, nearDistance) * 4f;
                        if (type == AiSimType.Bank)
                        {
                            h += p * 2.7f;
                            h += horizontal * 1.5f;
                        }
                        else if (type == AiSimType.DontHitToMountAndBaloon)
                        {
                            h += p * -powerRnd_H_weight;
                        }
                        else
                        {
                            // AirObject and every other type not handled above gain a plain bonus
                            // equal to the power.
                            h += p;
                        }

                        // The comparison is strict, so on a tie the earlier angle and power are
                        // kept. The clamp floor of 0.2 never applies, because sampled powers start
                        // at 0.4.
                        if (maxH < h)
                        {
                            maxH = h;
                            nearDis = nearDistance;
                            bestPower = Mathf.Clamp(p, 0.2f, 1f);
                            bestAngle = angle;
                            bestSamplePos = near;
                        }
                    }

                    if (existProcess)
                    {
                        break;
                    }
                }
                isEnded = true;
            });
            th.Priority = System.Threading.ThreadPriority.Highest;
            th.Start();

            // Waits for the thread one physics step at a time, so the frame is not blocked while
            // each angle is scored.
            while (!isEnded)
            {
                yield return new WaitForFixedUpdate();
            }


            // After each angle the simulator is turned to the best angle found so far, so once the
            // loop ends bestRot and bestPos describe the overall winner.
            shootingSim.SetLocalRotation(Quaternion.Euler(0f, 0f, bestAngle + 90f));

            bestRot = shootingSim.transform.rotation;
            bestPos = shootingSim.transform.position;
            if (existProcess)
            {
                break;
            }
        }

        if (!onlySimulate)
        {
            // Ground shots make three near-misses with shrinking deviation (14, 8 and 4) before
            // settling, so the barrel visibly hunts. Air and bank shots go straight to the final
            // aim.
            if (type != AiSimType.AirObject && type != AiSimType.Bank)
            {
                yield return SimProcessChild(bestAngle, bestPower, 14f);
                yield return Util.FIXED_WAIT(Random.Range(0.1f, 0.3f));
                yield return SimProcessChild(bestAngle, bestPower, 8f);
                yield return Util.FIXED_WAIT(Random.Range(0.1f, 0.2f));
                yield return SimProcessChild(bestAngle, bestPower, 4f);
            }

            // The same running total is passed to both SetTubeAngle and SetPower. SimProcessChild
            // and AI_CHANGE_ANGLE_POWER add to it as well.
            tank.enterpolateTimerSource += Random.Range(0.6f, 0.8f);
            // Converts a sweep angle into a tube angle. For example, -30 becomes 120.
            tankController.SetTubeAngle(-bestAngle + 90f, tank.enterpolateTimerSource, false);
            tankController.SetPower(bestPower, tank.enterpolateTimerSource);
        }

        // Leaves the simulator on the chosen path. GetNearestDistance then measures against that
        // path, as in the helicopter check of AI_FIRE_TO_ENAMY.
        shootingSim.SetRotation(bestRot);
        shootingSim.speed = bestPower * GameManager.P.maxBulletSpeed;
        // isFail is set when the best sampled point lies more than 8 units from the shifted aim
        // point.
        lastShotData = new SimShootData()
        {
            pos = bestPos,
            power = bestPower,
            rot = bestRot,
            angle = -bestAngle + 90f,
            nearDistance = nearDis,
            isFail = Vector3.Distance(targetPosClone, bestSamplePos) > 8f
        };
    }

    /// <summary>
    /// Moves the barrel to a random near-miss around the given aim. With deg 14, the angle is off
    /// by 7 to 14 either way and the power by 0.098 to 0.14. The timer grows by 0.2 plus 0.07 to
    /// 0.1 per degree, and the following wait grows with the size of the angle offset.
    /// </summary>
    IEnumerator SimProcessChild(float defAngle, float defPower, float deg = 10f)
    {
        float dAngle = Random.Range(0.5f, 1f) * Mathf.Sign(Random.Range(-1f, 1f)) * deg;
        float dPower = Random.Range(0.7f, 1f) * Mathf.Sign(Random.Range(-1f, 1f)) * deg * 0.01f;

        tank.enterpolateTimerSource += 0.2f + (Random.Range(0.07f, 0.1f) * Mathf.Abs(dAngle));
        tankController.SetTubeAngle(-defAngle + 90f + dAngle, tank.enterpolateTimerSource, false);
        tankController.SetPower(Mathf.Clamp(defPower + dPower, 0.2f, 1f), tank.enterpolateTimerSource);

        yield return Util.FIXED_WAIT(Random.Range(0.05f, 0.08f) * Mathf.Abs(dAngle));
    }

    /// <summary>
    /// The handle is kept so OnDrstroy can stop this exact coroutine. Cancelling the pending
    /// _CheackEnamyTurn drops a chat line scheduled at the end of the previous turn.
    /// </summary>
    public void OnMyTurn()
    {
        Debug.Log("OnMyTurn " + tank.sessionPosition);
        if (isBot)
        {
            AI_MAIN_Coroutine = StartCoroutine(AI_MAIN());
            CancelInvoke("_CheackEnamyTurn");
        }
    }



    /// <summary>
    /// Only the second call can send a chat line, and then only on a 51% roll. No shown code resets
    /// voiceCounter.
    /// </summary>
    public void OnSendVoice()
    {
        if (isBot)
        {
            if (isDestroy) return;
            voiceCounter++;

            if (AIRandomSucess(50) && voiceCounter == 2)
            {
                SendChatMessage(1f, "2,6", "2,7", "2,13");
            }
        }
    }

    public void OnEndMyTurn()
    {
        Debug.Log("OnEndMyTurn " + tank.sessionPosition);

        if (isBot)
        {
            if (AIRandomSucess(20))
            {
                Invoke("_CheackEnamyTurn", Random.Range(15f, 20f));
            }

            // Fires when the health-to-league-coins ratio drops below 0.1. The flag stops it from
            // firing twice.
            if (AIRandomSucess(14) && !_chat_10_health && GetMyHealthWeight() < 0.1f)
            {
                SendChatMessage(1f, "1,12", "1,1", "1,11", "1,15");
                _chat_10_health = true;
            }

            // GetMyHealthWeight divides the bot's own health by the league coin count, so this
            // fires when that ratio passes 1.6, and the flag keeps it to once per match.
            if (AIRandomSucess(14) && !_chat_80_health && GetMyHealthWeight() > 1.6f)
            {
                SendChatMessage(1f, "0,12", "2,1", "1,2", "0,8", "0,3", "0,15", "1,22");
                _chat_80_health = true;
            }
        }
    }
    bool _chat_10_health = false;
    bool _chat_80_health = false;
    /// <summary>
    /// Called by name through Invoke, so renaming it would silently break the scheduled call and
    /// the CancelInvoke.
    /// </summary>
    void _CheackEnamyTurn()
    {
        SendChatMessage(0f, "1,5", "1,6", "0,7", "1,19");
    }
    int voiceCounter = 0;

    /// <summary>
    /// If the referee pauses the timer while the bot is working, every coroutine on this component
    /// is stopped, including pending chat sends, and the referee is told the AI has finished.
    /// </summary>
    private void FixedUpdate()
    {
        if (isBot)
        {
            if (isWorking)
            {
                if (GameReferee.P.IsPauseTimer())
                {
                    isWorking = false;
                    StopAllCoroutines();
                    GameReferee.P.AI_EndTimer();
                }
            }
        }
    }
    /// <summary>
    /// Difficulty is picked at random between the level's min and max curve values, then the league
    /// gain is added and the result is clamped. For example, min 0.3, max 0.7, t 0.5 and gain 0.1
    /// give 0.6. AI_INIT depends on both level and difficulty, so it runs after they are set.
    /// </summary>
    public void SetAsBot(int level)
    {
        Debug.Log(name + " set as bot with  level " + level);
        isBot = true;
        this.level = level;
        aI_Difficlty = (Mathf.Clamp01(Mathf.Lerp(ShareResource.instance.levelToDifficulty_Min.Evaluate(level),
            ShareResource.instance.levelToDifficulty_Max.Evaluate(level), Random.Range(0f, 1f)) + Match.GetLeague().botDifficultyGain));
        AI_INIT();
    }

    /// <summary>
    /// Seeding from the match seed plus 23 gives the same loadout for the same seed, level and
    /// difficulty. The order of the Random calls below decides which value each roll receives, so
    /// reordering them changes every bot's loadout.
    /// </summary>
    void AI_INIT()
    {
        int prevRnd = UnityEngine.Random.seed;
        UnityEngine.Random.InitState(UnityEngine.Mathf.RoundToInt(Match.GetMatchRndSeed()) + 23);

        var powerups = AmmoManager.GetAllPowerupsByLevel(level);
        var lightGuns = AmmoManager.GetAllBulletByLevel(AmmoLevel.Light, level);
        var mediumGuns = AmmoManager.GetAllBulletByLevel(AmmoLevel.Medium, level);
        var heavyGuns = AmmoManager.GetAllBulletByLevel(AmmoLevel.Heavy, level);

        if (powerups.Exists(i => i.Equals("Drone")))
        {
            // Chance is (Lerp(10, 90, difficulty) + 1)% through AIRandomSucess. Difficulty 0.5
            // gives 51%.
            drone_exist = AIRandomSucess((int)Mathf.Lerp(10, 90, _aI_Difficlty));
            drone_upgradeLevel = GetRndUpgrade();
        }

        if (powerups.Exists(i => i.Equals("AirForce")))
        {
            airforce_exist = AIRandomSucess((int)Mathf.Lerp(10, 90, _aI_Difficlty));
            airforce_upgradeLevel = GetRndUpgrade();
        }

        if (powerups.Exists(i => i.Equals("Shield")))
        {
            // Unlike drone and airforce, the shield draws its upgrade level before its existence
            // roll. Swapping these would change the outcome for a given seed.
            shield_upgradeLevel = GetRndUpgrade();
            shield_exist = AIRandomSucess((int)Mathf.Lerp(10, 90, _aI_Difficlty));
        }

        // Each level list must hold at least one entry, because an empty list would make this
        // index fail.
        lightGun = lightGuns[Random.Range(0, lightGuns.Count)];
        lightGun_upgradeLevel = GetRndUpgrade();

        mediumGun = mediumGuns[Random.Range(0, mediumGuns.Count)];
        mediumGun_upgradeLevel = GetRndUpgrade();

        heavyGun = heavyGuns[Random.Range(0, heavyGuns.Count)];
        heavyGun_upgradeLevel = GetRndUpgrade();

        Util.Randomize();
    }

    /// <summary>
    /// Adds a whole-number offset from -6 to 5 and 6 × difficulty to the level, then maps levels
    /// 1..40 onto upgrades 1..15, clamped at both ends. For example, level 20, offset 0 and
    /// difficulty 0.5 give 23, then 22/39 ≈ 0.56, then 8.9, truncated to 8.
    /// </summary>
    int GetRndUpgrade()
    {
        return (int)Mathf.Lerp(1, 15, Mathf.InverseLerp(1, 40, level + Random.Range(-6, 6) + 6 * _aI_Difficlty));
    }

    /// <summary>
    /// The loop runs twice. The first pass scores states, may collect coins or raise the shield,
    /// picks a state, makes one move and continues. The second pass rescores after that move and
    /// runs the chosen action, then breaks. Reseeding from the clock makes these choices differ
    /// between turns.
    /// </summary>
    IEnumerator AI_MAIN(bool pingPoing = true)
    {
        stateName = string.Empty;
        isWorking = true;
        if (pingPoing)
        {
            yield return PING_PONG();
        }

        bool isJumped = false;
        Random.InitState((int)(Mathf.Sin(Time.unscaledTime) * 3000f));
        while (true)
        {
            Vector3 enamyPos = GetEnamyTank().transform.position;
            Vector3 enamyDir = GetEnamyTank().transform.forward;
            // Health divided by league coins, the same ratio as GetMyHealthWeight. Values below
            // 0.3 or 0.4 raise the weight of power-up and helicopter-coin actions.
            float myHealthWeight = tankController.GetTank().health / Match.GetLeagueCoins();
            // Decided again on both passes, so coins can be collected twice in one turn.
            collectCoinB = ExistCoinInMyGround() && GetAIRandom() < 90;
            // Passes on a roll of 0 to 30, which is 31%. shield_exist is cleared when the shield
            // is used, so it can be used at most once per match.
            useShieldB = shield_exist && AIRandomSucess(GetAIRandom(), 0, 30);
            if (lastEnamyPos == Vector3.zero)
                lastEnamyPos = enamyPos;

            states.Clear();
            //Drone
            var s = new AI_STATES_CLASS();
            s.actName = "POWER_UP_DRONE";
            s.h = drone_exist ? 1 : 0;
            // A drone that is available weighs 1, or 1.5 when health is low, which beats firing at
            // 1.1 to 1.3.
            s.h *= myHealthWeight < 0.3f ? 1.5f : 1f;
            states.Add(s);

            //Airforce
            s = new AI_STATES_CLASS();
            s.actName = "POWER_UP_AIRFOECE";
            s.h = airforce_exist ? 1 : 0;
            s.h *= myHealthWeight < 0.3f ? 1.5f : 1f;
            states.Add(s);

            //Helicopter Gift
            if (GameReferee.P.currentHelicopter && GameReferee.P.currentHelicopter.GetCurrentGift().type == HeliGiftType.Coin)
            {
                Vector3 p1 = GetMyPosition(); p1.y = 0f;
                Vector3 p2 = GameReferee.P.currentHelicopter.fPoint.position; p2.y = 0f;

                // Signed ground distance from this tank to the helicopter point, measured along
                // the tank's forward. The coin action is offered only for values from -6 to 40.
                float dis = Vector3.Dot((p2 - p1).normalized, GetMyTank().GetForward()) * Vector3.Distance(p1, p2);
                if (dis < 40f && dis > -6f)
                {
                    s = new AI_STATES_CLASS();
                    s.actName = "HELICOPTER_COIN";
                    s.h = 1.3f;
                    s.h *= myHealthWeight < 0.4f ? 1.5f : 1f;
                    states.Add(s);
                }
            }

            //Helicopter
            if (GameReferee.P.currentHelicopter)
            {
                s = new AI_STATES_CLASS();
                s.actName = "HELICOPTER_BULLET";
                Vector3 p1 = enamyPos; p1.y = 0f;
                Vector3 p2 = GameReferee.P.currentHelicopter.fPoint.position; p2.y = 0f;
                // Signed distance of the enemy from the helicopter point along the helicopter's
                // right. A bullet gift within -5 to 10 outweighs firing at the enemy. Any other
                // case adds the state with weight 0, which can never be chosen.
                float dis = Vector3.Dot(GameReferee.P.currentHelicopter.fPoint.right, (p1 - p2).normalized) * Vector3.Distance(p1, p2);
                if (GameReferee.P.currentHelicopter.GetCurrentGift().type == HeliGiftType.Bullet && dis < 10f && dis > -5f)
                {
                    s.h = Mathf.Lerp(1.6f, 1.9f, _aI_Difficlty);
                }
                else
                {
                    s.h = 0f;
                }
                states.Add(s);
            }

            //Small Bank
            if (Match.IsExistBank())
            {
                s = new AI_STATES_CLASS();
                s.actName = "SMALL_BANK";
                // For example, a bank holding half the league coins with a health ratio of 0.5
                // weighs 1 × 1.1 × 1.25 = 1.375. The small bank needs more than 0.05 of the coins,
                // while the big bank accepts 0.05 exactly.
                float smallWeight = GameReferee.P.smallBank.coins / Match.GetLeagueCoins();
                s.h = smallWeight > 0.05f ? 1 : 0;
                s.h *= Mathf.Lerp(0.6f, 1.6f, smallWeight);
                s.h *= Mathf.Lerp(1.5f, 1f, myHealthWeight);
                states.Add(s);

                s = new AI_STATES_CLASS();
                s.actName = "BIG_BANK";
                float bigWeight = GameReferee.P.bigBank.coins / Match.GetLeagueCoins();
                s.h = bigWeight >= 0.05f ? 1 : 0;
                s.h *= Mathf.Lerp(0.6f, 1.8f, bigWeight);
                s.h *= Mathf.Lerp(1.5f, 1f, myHealthWeight);
                // Once a big-bank firing position has been stored, the big bank is favoured by a
                // further 20%.
                s.h *= ai_big_chest_xPos_Flag ? 1.2f : 1f;
                states.Add(s);
            }

            //Fire
            s = new AI_STATES_CLASS();
            s.actName = "FIRE_TO_ENAMY";
            // This state is always added with at least 1.1. Even after the ±5% jitter it stays
            // above 0, so the selection loop always finds a state.
            s.h = Mathf.Lerp(1.1f, 1.3f, _aI_Difficlty);
            states.Add(s);

            if (collectCoinB)
            {
                yield return AI_COLLECTC_COINS();
                yield return Util.FIXED_WAIT(Random.Range(0.1f, 0.3f));
            }

            if (useShieldB)
            {
                shield_exist = false;
                tankController.GetTank().ShieldShow_Net(shield_upgradeLevel);
            }

            AI_STATES_CLASS selectState = null;
            float max = 0f;
            foreach (AI_STATES_CLASS state in states)
            {
                // Jitter of ±5% breaks near-ties at random. The strict > keeps the earlier state
                // on an exact tie.
                state.h *= Random.Range(0.95f, 1.05f);
                if (state.h > max && state.h > 0f)
                {
                    max = state.h;
                    selectState = state;
                }
            }

            stateName = selectState.actName;

            Debug.Log("State == " + selectState.actName);
            // On the first pass the bot only moves. BIG_BANK skips the move once a stored position
            // exists, because AI_FIRE_TO_BIG_BANK drives there itself.
            if (!isJumped)
            {
                switch (selectState.actName)
                {
                    case "BIG_BANK":
                        if (!ai_big_chest_xPos_Flag)
                        {
                            yield return AI_MOVE_TO_BESTPOINT();
                        }
                        break;
                    default:
                        yield return AI_MOVE_TO_BESTPOINT();
                        break;
                }
                isJumped = true;
                continue;
            }


            switch (selectState.actName)
            {
                case "POWER_UP_DRONE":
                    yield return Util.FIXED_WAIT(UnityEngine.Random.Range(0.2f, 0.5f));
                    // The flag is cleared and isWorking dropped before Fire, so a pause during the
                    // shot cannot stop the coroutine, and the power-up cannot be chosen again.
                    drone_exist = false;
                    SetGun(powerUp_drone);
                    isWorking = false;
                    tankController.Fire(drone_upgradeLevel);
                    break;
                case "POWER_UP_AIRFOECE":
                    yield return Util.FIXED_WAIT(UnityEngine.Random.Range(0.2f, 0.5f));
                    airforce_exist = false;
                    SetGun(powerUp_airForce);
                    isWorking = false;
                    tankController.Fire(airforce_upgradeLevel);
                    break;
                case "HELICOPTER_COIN":
                    yield return AI_FIRE_TO_HELICOPTER();
                    break;
                case "HELICOPTER_BULLET":
                    yield return AI_FIRE_TO_HELICOPTER();
                    break;
                case "SMALL_BANK":
                    yield return AI_FIRE_TO_SMALL_BANK();
                    break;
                case "BIG_BANK":
                    yield return AI_FIRE_TO_BIG_BANK();
                    break;
                case "FIRE_TO_ENAMY":
                    yield return AI_FIRE_TO_ENAMY();
                    break;
                default:
                    break;
            }
            // Leaves the loop after one action, so each AI_MAIN run fires at most once, apart from
            // the nested retry in AI_FIRE_TO_HELICOPTER.
            break;
        }

        lastEnamyPos = GetEnamyTank().transform.position;
        Debug.Log("END : AI_MAIN");
        yield return new WaitForFixedUpdate();
        // Resetting to -1 means the next turn moves only on fresh damage or a coin flip.
        onLastDamaged = -1;
    }

    /// <summary>
    /// Moves on fresh damage or a 51% roll. The distance is 10 to 15 on a 21% roll, otherwise 6 to
    /// 10. The tank moves away from whichever movement limit it is within a quarter of, and
    /// otherwise a random distance either way.
    /// </summary>
    public IEnumerator AI_MOVE_TO_BESTPOINT()
    {
        Debug.Log("START : AI_MOVE_TO_BESTPOINT");
        yield return WAIT_B();
        if (onLastDamaged > 0.0001f || AIRandomSucess(50))
        {
            float min, max;
            if (AIRandomSucess(20))
            {
                min = 10f; max = 15f;
            }
            else
            {
                min = 6f; max = 10f;
            }

            // Values above 0.75 mean the tank is near the limit that forward moves away from, and
            // values below 0.25 mean it is near the opposite limit.
            if (GetNormalLocalPosition() > 0.75f)
            {
                yield return AI_MOVE_TO_FORWARD(Random.Range(min, max));
            }
            else if (GetNormalLocalPosition() < 0.25f)
            {
                yield return AI_MOVE_TO_BACKWARD(Random.Range(min, max));
            }
            else
            {
                yield return AI_DELTA_MOVE(Random.Range(min, max) * Mathf.Sign(Random.Range(-1f, 1f)));
            }
        }
        yield return WAIT_A();
        Debug.Log("END : AI_MOVE_TO_BESTPOINT");
        yield return new WaitForFixedUpdate();
    }
    /// <summary>
    /// The target is clamped into the interval free of area bullets. The coroutine then waits until
    /// xTimePos changes by no more than 0.0001 across one fixed step. If the tank has not started
    /// moving after the first step, that also ends the wait.
    /// </summary>
    public IEnumerator AI_MOVE_TO_X_POS(float xPos, bool safe = true)
    {
        Debug.Log("START : AI_MOVE_TO_X_POS");

        if (safe)
        {
            AreaClass area = AreaBulletSafeArea();
            if (xPos > area.max)
            {
                xPos = area.max;
            }
            else if (xPos < area.min)
            {
                xPos = area.min;
            }
        }

        tankController.MoveTo_xPos(xPos);
        float currentPos = 0f;
        float lastPos = 0f;
        do
        {
            lastPos = tank.xTimePos;
            yield return new WaitForFixedUpdate();
            currentPos = tank.xTimePos;
        } while (Mathf.Abs(lastPos - currentPos) > 0.0001f);
        Debug.Log("END : AI_MOVE_TO_X_POS");
        yield return new WaitForFixedUpdate();
    }

    public IEnumerator AI_MOVE_TO_FORWARD(float distance)
    {
        yield return WAIT_A();
        float pos = tank.xTimePos;
        // Forward is +x for the left tank and -x for the right, and backward is the reverse.
        if (tank.sessionPosition == SessionPosition.Left)
        {
            pos += distance;
        }
        else
        {
            pos -= distance;
        }

        yield return AI_MOVE_TO_X_POS(pos);
    }
    public IEnumerator AI_DELTA_MOVE(float delta)
    {
        yield return WAIT_A();
        float pos = tankController.GetTank().xTimePos;
        pos += delta;
        yield return AI_MOVE_TO_X_POS(pos);
    }

    public IEnumerator AI_MOVE_TO_BACKWARD(float distance)
    {
        yield return WAIT_B();
        float pos = tankController.GetTank().xTimePos;
        if (tank.sessionPosition == SessionPosition.Left)
        {
            pos -= distance;
        }
        else
        {
            pos += distance;
        }

        yield return AI_MOVE_TO_X_POS(pos);
    }
    public class AreaClass
    {
        public float min;
        public float max;
    }

    /// <summary>
    /// Returns the x limits of this side's movement range from the scene markers.
    /// </summary>
    AreaClass Area()
    {
        AreaClass area = new AreaClass()
        {
            min = tank.sessionPosition == SessionPosition.Left ? GameResourceManager.P.tankMoveLeft_LimLeft.position.x : GameResourceManager.P.tankMoveRight_LimLeft.position.x,
            max = tank.sessionPosition == SessionPosition.Left ? GameResourceManager.P.tankMoveLeft_LimRight.position.x : GameResourceManager.P.tankMoveRight_LimRight.position.x,
        };
        return area;
    }
    /// <summary>
    /// The tank occupies x ± circleSize, and each area bullet occupies its x ± finalSize. A bullet
    /// that overlaps the tank changes neither bound. For example, with the tank at 0, circleSize 1
    /// and a bullet at 5 with size 2, max becomes 3.
    /// </summary>
    AreaClass AreaBulletSafeArea()
    {
        AreaClass area = new AreaClass()
        {
            min = -10000f,
            max = +10000f,
        };

        foreach (AreaBullet areaBullet in AreaBullet.instances)
        {
            // An area bullet wholly to one side narrows the free interval's bound on that side.
            // Bounds start at plus and minus 10000.
            if (base.transform.position.x + tank.circleSize < areaBullet.transform.position.x - areaBullet.finalSize)
            {
                area.max = Mathf.Min(area.max, areaBullet.transform.position.x - areaBullet.finalSize);
            }
            else if (base.transform.position.x - tank.circleSize > areaBullet.transform.position.x + areaBullet.finalSize)
            {
                area.min = Mathf.Max(area.min, areaBullet.transform.position.x + areaBullet.finalSize);
            }
        }

        return area;
    }

    /// <summary>
    /// Finds the span of coins on this tank's side of the hill top and clips it to the
    /// area-bullet-free interval. If the tank sits inside the span, it drives one unit past the far
    /// end, then one unit past the near end. If the span lies wholly to one side, it drives to the
    /// far end only. A tank exactly at either end matches no case and does not move.
    /// </summary>
    public IEnumerator AI_COLLECTC_COINS()
    {
        Debug.Log("START : AI_COLLECTC_COINS");
        yield return WAIT_B();
        float minPos = 1000000f;
        float maxPos = -100000f;
        bool coinOnMySide = false;
        SessionPosition mySide = tankController.GetTank().sessionPosition;
        Vector3 headHillPoint = GameManager.P.headHill.position;
        // Coins are matched here by the hill-top x, while ExistCoinInMyGround uses the movement
        // limits, so the two tests can disagree.
        foreach (GCoin coin in GameReferee.P.gCoins)
        {
            float xPos = coin.transform.position.x;
            if ((mySide == SessionPosition.Left && coin.transform.position.x < headHillPoint.x) || (mySide == SessionPosition.Right && coin.transform.position.x > headHillPoint.x))
            {
                if (minPos > xPos)
                {
                    minPos = xPos;
                }
                if (maxPos < xPos)
                {
                    maxPos = xPos;
                }
                coinOnMySide = true;
            }
        }
        AreaClass area = AreaBulletSafeArea();
        minPos = Mathf.Max(minPos, area.min);
        maxPos = Mathf.Min(maxPos, area.max);

        if (coinOnMySide)
        {
            float myTimePos = tankController.GetTank().xTimePos;
            if (minPos < myTimePos && maxPos > myTimePos)
            {
                Debug.Log("A .....T......B");
                tankController.MoveTo_xPos(maxPos + 1f);
                float currentPos = 0f;
                float lastPos = 0f;
                do
                {
                    lastPos = tankController.GetTank().xTimePos;
                    yield return new WaitForFixedUpdate();
                    currentPos = tankController.GetTank().xTimePos;
                } while (Mathf.Abs(lastPos - currentPos) > 0.0001f);
                yield return Util.FIXED_WAIT(UnityEngine.Random.Range(0.1f, 0.3f));
                tankController.MoveTo_xPos(minPos - 1f);
                currentPos = 0f;
                lastPos = 0f;
                do
                {
                    lastPos = tankController.GetTank().xTimePos;
                    yield return new WaitForFixedUpdate();
                    currentPos = tankController.GetTank().xTimePos;
                } while (Mathf.Abs(lastPos - currentPos) > 0.0001f);
            }
            else if (minPos < myTimePos && maxPos < myTimePos)
            {
                Debug.Log("A ............B..........T");
                tankController.MoveTo_xPos(minPos);
                float currentPos = 0f;
                float lastPos = 0f;
                do
                {
                    lastPos = tankController.GetTank().xTimePos;
                    yield return new WaitForFixedUpdate();
                    currentPos = tankController.GetTank().xTimePos;
                } while (Mathf.Abs(lastPos - currentPos) > 0.0001f);
            }
            else if (minPos > myTimePos && maxPos > myTimePos)
            {
                Debug.Log("T.........A ............B");
                tankController.MoveTo_xPos(maxPos);
                float currentPos = 0f;
                float lastPos = 0f;
                do
                {
                    lastPos = tankController.GetTank().xTimePos;
                    yield return new WaitForFixedUpdate();
                    currentPos = tankController.GetTank().xTimePos;
                } while (Mathf.Abs(lastPos - currentPos) > 0.0001f);
            }
        }

        // Passes on a roll of 0 to 15, which is 16%.
        if (AIRandomSucess(15))
        {
            SendChatMessage(Random.Range(3f, 5f), "0,6", "0,15", "0,20", "1,7", "1,11", "1,20", "2,10", "2,12");
        }

        yield return WAIT_A();
        Debug.Log("END : AI_COLLECTC_COINS");
        yield return new WaitForFixedUpdate();
    }

    bool collectCoinB = false;
    bool useShieldB = false;
    /// <summary>
    /// Picks ammo, then simulates until the miss is under Lerp(13, 3, difficulty), which is 8 at
    /// difficulty 0.5, or until the retry budget runs out, moving between tries. Before firing,
    /// while the chosen path passes within 2 to 2.5 units of a helicopter, it re-moves and re-aims
    /// on a 61% roll and otherwise just waits. That wait lasts until the helicopter leaves or the
    /// path clears.
    /// </summary>
    public IEnumerator AI_FIRE_TO_ENAMY()
    {
        Debug.Log("START : AI_FIRE_TO_TANK");
        SetGun(GetAmmoForFireToEnamy());
        // The int casts keep the retry budget between 1 and 3.
        int timeOut = (int)Mathf.Lerp(Random.Range(1, 3), Random.Range(2, 4), _aI_Difficlty);
        bool isFire = false;
        float misstake = ShareResource.instance.aiData.DifficultyToOffsetPosition(_aI_Difficlty);
        do
        {
            yield return SimulateShooting(GetEnamyTank().transform.position, AiSimType.DontHitToMountAndBaloon, misstake);
            Debug.Log("simShootData.nearDistance : " + lastShotData.nearDistance);
            if (lastShotData.nearDistance < Mathf.Lerp(13f, 3f, _aI_Difficlty) || timeOut <= 0)
            {
                isFire = true;
            }
            else
            {
                timeOut--;
                yield return AI_MOVE_TO_BESTPOINT();
            }
            if (isFire)
            {
                float circleSize = Random.Range(2f, 2.5f);
                yield return WAIT_B();

                while (GameReferee.P.currentHelicopter != null && GetNearestDistance(GameReferee.P.currentHelicopter.fPoint.position) < circleSize)
                {
                    if (AIRandomSucess(60))
                    {
                        yield return AI_MOVE_TO_BESTPOINT();
                        yield return WAIT_A();
                        yield return SimulateShooting(GetEnamyTank().transform.position, AiSimType.DontHitToMountAndBaloon, misstake);
                    }
                    else
                    {
                        yield return WAIT_A();
                    }
                }
                yield return AI_FIRE(lastShotData.pos, lastShotData.rot, lastShotData.power);
            }
        } while (!isFire);
        Debug.Log("END : AI_FIRE_TO_TANK");
        yield return new WaitForFixedUpdate();
    }

    /// <summary>
    /// Tutorial shots aim with no miss offset and skip the miss check and the helicopter check.
    /// </summary>
    public IEnumerator TUT_FIRE_TO_ENAMY(string ammoName)
    {
        SetGun(ammoName);
        yield return SimulateShooting(GetEnamyTank().transform.position, AiSimType.DontHitToMountAndBaloon, 0f);
        yield return WAIT_A();
        yield return AI_FIRE(lastShotData.pos, lastShotData.rot, lastShotData.power);
    }
    public IEnumerator TUT_FIRE_TO_POINT(string ammoName, Vector3 pos, bool staticRndSeed = false)
    {
        SetGun(ammoName);
        yield return SimulateShooting(pos, AiSimType.DontHitToMountAndBaloon, 0, false, staticRndSeed);
        yield return WAIT_A();
        yield return AI_FIRE(lastShotData.pos, lastShotData.rot, lastShotData.power);
    }

    /// <summary>
    /// The short pause lasts 0.5 to 1 second and the long one 1 to 2 seconds, both counted in fixed
    /// steps.
    /// </summary>
    public IEnumerator WAIT_A()
    {
        yield return Util.FIXED_WAIT(Random.Range(0.5f, 1f));
    }
    public IEnumerator WAIT_B()
    {
        yield return Util.FIXED_WAIT(Random.Range(1f, 2f));
    }
    public IEnumerator WAIT(float seconds)
    {
        yield return Util.FIXED_WAIT(seconds);
    }
    public IEnumerator WAIT(float min, float max)
    {
        yield return Util.FIXED_WAIT(Random.Range(min, max));
    }

    /// <summary>
    /// If the tank is within 3 units of the limit marker on the hill side of its range, it first
    /// steps 2 to 6 units away from it, clamped to the safe area. It then aims at the small bank,
    /// waits for the barrel to stop and fires.
    /// </summary>
    public IEnumerator AI_FIRE_TO_SMALL_BANK()
    {
        Debug.Log("START : AI_FIRE_TO_SMALL_CHEST");
        SetGun(GetGunForBank());
        bool moveFlag = false;
        float moveX = 0f;
        if (GetMySessionPosition() == SessionPosition.Right)
        {
            if (GetMyXPostion() < GameResourceManager.P.tankMoveRight_LimLeft.position.x + 3f)
            {
                moveFlag = true;
                moveX = GetMyXPostion() + Random.Range(2f, 6f);
            }
        }

        if (GetMySessionPosition() == SessionPosition.Left)
        {
            if (GetMyXPostion() > GameResourceManager.P.tankMoveLeft_LimRight.position.x - 3f)
            {
                moveFlag = true;
                moveX = GetMyXPostion() - Random.Range(2f, 6f);
            }
        }

        if (moveFlag)
        {
            AreaClass area = AreaBulletSafeArea();
            if (moveX > area.max)
            {
                moveX = area.max;
            }
            else if (moveX < area.min)
            {
                moveX = area.min;
            }
            yield return AI_MOVE_TO_X_POS(moveX);
        }

        yield return SimulateShooting(GameReferee.P.smallBank.transform.position, AiSimType.Bank, 0f);
        while (tank.IsMoveTube())
        {
            yield return new WaitForFixedUpdate();
        }
        yield return AI_FIRE(lastShotData.pos, lastShotData.rot, lastShotData.power);
        Debug.Log("END : AI_FIRE_TO_SMALL_CHEST");
        yield return new WaitForFixedUpdate();
    }
    /// <summary>
    /// The first attempt moves the same way as for the small bank. After aiming, the x position is
    /// stored, so later big-bank turns drive straight back to the same spot and reuse the aim.
    /// </summary>
    public IEnumerator AI_FIRE_TO_BIG_BANK()
    {

        Debug.Log("START : AI_FIRE_TO_BIG_CHEST");
        SetGun(GetGunForBank());
        if (ai_big_chest_xPos_Flag)
        {
            yield return AI_MOVE_TO_X_POS(ai_big_chest_xPos);
        }
        else
        {
            if (GetMySessionPosition() == SessionPosition.Right)
            {
                if (GetMyXPostion() < GameResourceManager.P.tankMoveRight_LimLeft.position.x + 3f)
                {
                    yield return AI_MOVE_TO_X_POS(GetMyXPostion() + Random.Range(2f, 6f));
                }
            }

            if (GetMySessionPosition() == SessionPosition.Left)
            {
                if (GetMyXPostion() > GameResourceManager.P.tankMoveLeft_LimRight.position.x - 3f)
                {
                    yield return AI_MOVE_TO_X_POS(GetMyXPostion() - Random.Range(2f, 6f));
                }
            }
        }

        yield return SimulateShooting(GameReferee.P.bigBank.transform.position, AiSimType.Bank, 0f);
        while (tankController.GetTank().IsMoveTube())
        {
            yield return new WaitForFixedUpdate();
        }
        ai_big_chest_xPos_Flag = true;
        ai_big_chest_xPos = GetMyXPostion();
        yield return AI_FIRE(lastShotData.pos, lastShotData.rot, lastShotData.power);
        Debug.Log("END : AI_FIRE_TO_BIG_CHEST");
        yield return new WaitForFixedUpdate();
    }
    public IEnumerator AI_FIRE_TO_HELICOPTER()
    {
        Debug.Log("START : AI_FIRE_TO_HELICOPTER");
        if (GameReferee.P.currentHelicopter)
        {
            SetGun(GetGunForHeli());
            Helicpter heli = GameReferee.P.currentHelicopter;
            // The lead is twice the helicopter speed plus 8, passed to GetTimeNext, so the aim
            // point is where the helicopter will be after that lead.
            float simulateTime_to_meter = 2 * heli.speed;
            float fireTime_to_meter = 8;
            Vector3 finalPos = heli.TimeToPos(heli.GetTimeNext(simulateTime_to_meter + fireTime_to_meter));
            yield return SimulateShooting(finalPos, AiSimType.AirObject, 0f);
            Debug.LogError("lastShotData.isFail = " + lastShotData.isFail);
            if (lastShotData.isFail)
            {
                // On a failed aim the whole decision runs again, nested and without the PingPong
                // request, so a different action can be chosen.
                yield return AI_MAIN(false);
            }
            else
            {
                yield return AI_FIRE(lastShotData.pos, lastShotData.rot, lastShotData.power);
                Debug.Log("END : AI_FIRE_TO_HELICOPTER");
            }
        }
        yield return new WaitForFixedUpdate();
    }

    /// <summary>
    /// Makes tryCount moves toward the last shot (Random.Range with ints, so minC to maxC - 1). The
    /// deviation grows as i/tryCount and the last move lands exactly on lastShotData. For example,
    /// with 4 tries the first three use 0.25, 0.5 and 0.75 of ±10 degrees and ±0.4 power. It then
    /// waits until the barrel stops.
    /// </summary>
    public IEnumerator AI_CHANGE_ANGLE_POWER(int minC = 2, int maxC = 5, float changeTlorance = 1)
    {
        if (lastShotData != null)
        {
            Tank tank = tankController.GetTank();
            int tryCount = Random.Range(minC, maxC);
            for (int i = 1; i <= tryCount; i++)
            {
                bool isFinal = (i == tryCount);
                if (AIRandomSucess(15))
                {
                    tank.enterpolateTimerSource += Random.Range(0.6f, 0.8f);
                }
                else
                {
                    tank.enterpolateTimerSource += Random.Range(0.4f, 0.6f);
                }

                float targetAngle = lastShotData.angle;
                float targetPower = lastShotData.power;
                float delay = Random.Range(0.05f, 0.1f);

                tank.enterpolateTimerSource += delay;
                yield return Util.FIXED_WAIT(delay);

                float spread = Mathf.Clamp01((float)i / tryCount);

                float angle;
                float power;

                if (isFinal)
                {
                    angle = targetAngle;
                    power = targetPower;
                }
                else
                {
                    tank.enterpolateTimerSource += Random.Range(0.05f, 0.1f);
                    angle = targetAngle + Random.Range(-10f, 10f) * changeTlorance * spread;
                    power = targetPower + Random.Range(-0.4f, 0.4f) * changeTlorance * spread;
                }

                power = Mathf.Clamp(power, 0.2f, 1f);
                tankController.SetTubeAngle(angle, tank.enterpolateTimerSource, false);
                tankController.SetPower(power, tank.enterpolateTimerSource);
            }
            yield return new WaitForFixedUpdate();
            while (tankController.GetTank().IsMoveTube())
            {
                yield return new WaitForFixedUpdate();
            }
            yield return WAIT_A();
        }
    }

    /// <summary>
    /// Only in an online game that is not simulating time, it sends a PingPong request and waits
    /// each fixed step until IsDown reports it finished.
    /// </summary>
    public IEnumerator PING_PONG()
    {
        if (!GameReferee.P.IsTimeSimulating())
        {
            if (GameManager.P.IsOnlineGame())
            {
                MakeRequest req = new MakeRequest("PingPong", new DataFrame());
                while (!req.IsDown())
                {
                    yield return new WaitForFixedUpdate();
                }
            }
        }

    }

    /// <summary>
    /// Records the damage so the next move decision is forced. Outside its own turn, it may chat on
    /// a 16% roll when the enemy tank's health divided by the damage exceeds 0.06. Every call also
    /// forwards the damage to the opponent's TankAi, so both sides hear of each hit.
    /// </summary>
    void OnDamaged(float damage)
    {
        if (isBot)
        {
            onLastDamaged = Mathf.Abs(damage);
            if (!IsMyTurn() && GetCoinsToWeight(Mathf.Abs(damage)) > 0.06f && AIRandomSucess(15))
            {
                SendChatMessage(Random.Range(4f, 8f), "1,12", "1,4", "0,1", "0,20", "1,21");
            }
        }

        GetEnamyTank().controller.ai.OnEnamyDamage(damage);

    }

    /// <summary>
    /// Chats only during its own turn, under the same ratio and roll as OnDamaged.
    /// </summary>
    void OnEnamyDamage(float damage)
    {
        if (isBot)
        {
            if (IsMyTurn() && GetCoinsToWeight(Mathf.Abs(damage)) > 0.06f && AIRandomSucess(15))
            {
                SendChatMessage(Random.Range(4f, 8f), "0,3", "0,4", "1,2", "0,11", "0,14", "0,19");
            }
        }

    }

    /// <summary>
    /// The coroutine is restarted by name, so only the latest received message is pending at a
    /// time.
    /// </summary>
    public void OnReceivedMessage(string id)
    {
        Debug.Log("CC");
        ChatMessage chatMessage = ShareResource.IdToChatMessage(id);
        if (chatMessage != null)
        {
            lastChatMessage = chatMessage;
            StopCoroutine("_OnReceivedMessage");
            StartCoroutine("_OnReceivedMessage");
        }
    }
    ChatMessage lastChatMessage;
    IEnumerator _OnReceivedMessage()
    {
        // On a 21% roll, waits 4 to 11 seconds and then checks the latest message again, since a
        // newer one may have replaced it.
        if (lastChatMessage != null && lastChatMessage.metaBot != ChatMessage.MetaBot.DontUse)
        {
            if (AIRandomSucess(20))
            {
                yield return WAIT(4f, 11f);
                if (lastChatMessage == null || lastChatMessage.metaBot == ChatMessage.MetaBot.DontUse)
                    yield break;
            }
        }
    }
    /// <summary>
    /// Picks one id uniformly, and does nothing once OnDrstroy has run.
    /// </summary>
    void SendChatMessage(float delay, params string[] id)
    {
        if (isDestroy) return;
        SendChatMessage(id[Random.Range(0, id.Length)], delay);
    }
    void SendChatMessage(string id, float delay = 0f)
    {
        ChatMessage chatMessage = ShareResource.IdToChatMessage(id);
        if (chatMessage != null)
        {
            StartCoroutine(_SendChatMessage(chatMessage, delay));
        }
    }
    float lastChatTime = -100f;
    /// <summary>
    /// Sends only if more than a random 20 to 40 seconds have passed since the last send. Rejected
    /// messages are dropped, not queued. The timestamp is taken before the delay, and the starting
    /// -100 lets the first message through.
    /// </summary>
    IEnumerator _SendChatMessage(ChatMessage chatMessage, float delay)
    {
        if (Time.unscaledTime - lastChatTime > UnityEngine.Random.Range(20f, 40f))
        {
            lastChatTime = Time.unscaledTime;
            yield return new WaitForSecondsRealtime(delay);
            yield return PING_PONG();
            Match.OnReceviedChatMessage(ShareResource.ChatMessageToId(chatMessage));
        }
    }
    List<string> gunChoices;
    /// <summary>
    /// Builds a weighted list, with one entry per vote, from the guns the tank can afford. At
    /// difficulty 0.5 with all three affordable, it holds 5 light, 32 medium and 45 heavy entries,
    /// so heavy has about a 55% chance. When light is unaffordable, 1 to 3 freeGun entries are
    /// added, so the list is never empty.
    /// </summary>
    string GetAmmoForFireToEnamy()
    {
        gunChoices = new List<string>();
        int entries = 0;

        if (!CanUseGun(lightGun))
        {
            entries = (int)Mathf.Lerp(3, 1, _aI_Difficlty);
            for (int i = 0; i < entries; i++)
            {
                gunChoices.Add(freeGun);
            }
        }

        entries = (int)Mathf.Lerp(5, 6, _aI_Difficlty);
        if (CanUseGun(lightGun))
        {
            for (int i = 0; i < entries; i++)
            {
                gunChoices.Add(lightGun);
            }
        }

        entries = (int)Mathf.Lerp(25, 40, _aI_Difficlty);
        if (CanUseGun(mediumGun))
        {
            for (int i = 0; i < entries; i++)
            {
                gunChoices.Add(mediumGun);
            }
        }

        entries = (int)Mathf.Lerp(40, 50, _aI_Difficlty);
        if (CanUseGun(heavyGun))
        {
            for (int i = 0; i < entries; i++)
            {
                gunChoices.Add(heavyGun);
            }
        }

        Util.Randomize();
        return gunChoices[Random.Range(0, gunChoices.Count)];
    }

    /// <summary>
    /// Drill always has 100 entries. Free and light entries shrink from 5 and 4 to 0 as difficulty
    /// rises, so at difficulty 1 only the drill can be chosen.
    /// </summary>
    string GetGunForBank()
    {
        Util.Randomize();
        gunChoices = new List<string>();
        int entries = 0;

        entries = (int)Mathf.Lerp(100, 100, _aI_Difficlty);
        for (int i = 0; i < entries; i++)
        {
            gunChoices.Add(drillGun);
        }

        entries = (int)Mathf.Lerp(5, 0, _aI_Difficlty);
        for (int i = 0; i < entries; i++)
        {
            gunChoices.Add(freeGun);
        }

        entries = (int)Mathf.Lerp(4, 0, _aI_Difficlty);
        if (CanUseGun(lightGun))
        {
            for (int i = 0; i < entries; i++)
            {
                gunChoices.Add(lightGun);
            }
        }
        return gunChoices[Random.Range(0, gunChoices.Count)];
    }

    public float GetMyHealthWeight()
    {
        return tank.health / Match.GetLeagueCoins();
    }

    /// <summary>
    /// Divides the enemy tank's health by the given amount, whatever the amount represents.
    /// </summary>
    float GetCoinsToWeight(float coins)
    {
        return GetEnamyTank().health / coins;
    }

    /// <summary>
    /// AI_FIRE looks up its ammo by selectAmmo, so SetGun must be called before every AI_FIRE.
    /// </summary>
    void SetGun(string gunName)
    {
        selectAmmo = gunName;
        tankController.SetGun(gunName);
    }

    string selectAmmo;
    /// <summary>
    /// FreeGun gets 20 to 40 entries as difficulty rises, and an affordable light gun gets 5 down
    /// to 1.
    /// </summary>
    string GetGunForHeli()
    {
        Util.Randomize();
        int entries = 0;
        gunChoices = new List<string>();
        entries = (int)Mathf.Lerp(20, 40, _aI_Difficlty);
        for (int i = 0; i < entries; i++)
        {
            gunChoices.Add(freeGun);
        }
        entries = (int)Mathf.Lerp(5, 1, _aI_Difficlty);
        if (CanUseGun(lightGun))
        {
            for (int i = 0; i < entries; i++)
            {
                gunChoices.Add(lightGun);
            }
        }
        return gunChoices[Random.Range(0, gunChoices.Count)];
    }

    Vector3 lastEnamyPos = Vector3.zero;
    bool ai_big_chest_xPos_Flag = false;
    float ai_big_chest_xPos = 0f;
    /// <summary>
    /// Reads xTimePos from the controller, while the move helpers read it from the tank.
    /// </summary>
    float GetMyXPostion()
    {
        return tankController.xTimePos;
    }

    public Vector3 GetMyPosition()
    {
        return this.transform.position;
    }
    float GetNormalLocalPosition()
    {
        if (tank.sessionPosition == SessionPosition.Right)
        {
            return Mathf.InverseLerp(GameResourceManager.P.tankMoveRight_LimLeft.position.x, GameResourceManager.P.tankMoveRight_LimRight.position.x, GetMyTank().xTimePos);
        }
        else
        {
            return Mathf.InverseLerp(GameResourceManager.P.tankMoveLeft_LimRight.position.x, GameResourceManager.P.tankMoveLeft_LimLeft.position.x, GetMyTank().xTimePos);
        }
    }

    /// <summary>
    /// Ammo cost is paid from health, so a gun is usable only while its cost does not exceed
    /// current health. An unknown name counts as unusable.
    /// </summary>
    bool CanUseGun(string gunName)
    {
        var bullet = AmmoManager.GetBulletSourceByName(gunName);
        if (bullet)
        {
            return bullet.GetCost() <= (tankController.GetTank().health);
        }
        return false;
    }

    /// <summary>
    /// True when at least one coin lies more than 1 unit inside this side's movement limits.
    /// </summary>
    bool ExistCoinInMyGround()
    {
        bool exists = false;
        SessionPosition mySide = tankController.GetTank().sessionPosition;
        Vector3 headHillPoint = GameManager.P.headHill.position;
        float limLeft;
        float limRight;
        if (mySide == SessionPosition.Left)
        {
            limLeft = GameResourceManager.P.tankMoveLeft_LimLeft.position.x;
            limRight = GameResourceManager.P.tankMoveLeft_LimRight.position.x;
        }
        else
        {
            limLeft = GameResourceManager.P.tankMoveRight_LimLeft.position.x;
            limRight = GameResourceManager.P.tankMoveRight_LimRight.position.x;
        }
        foreach (GCoin coin in GameReferee.P.gCoins)
        {
            float xPos = coin.transform.position.x;
            if (limLeft + 1f < xPos && xPos < limRight - 1f)
            {
                exists = true;
                break;
            }
        }

        return exists;
    }
    SessionPosition GetMySessionPosition()
    {
        return tankController.GetTank().sessionPosition;
    }

    /// <summary>
    /// The enemy is the tank on the other side, found through the referee.
    /// </summary>
    public Tank GetEnamyTank()
    {
        Tank enamy = null;
        if (tankController.GetTank().sessionPosition == SessionPosition.Left)
        {
            enamy = GameReferee.P.GetRightTank().GetTank();
        }
        else
        {
            enamy = GameReferee.P.GetLeftTank().GetTank();
        }
        return enamy;
    }
    public Tank GetMyTank()
    {
        Tank myTank = null;
        if (tankController.GetTank().sessionPosition == SessionPosition.Left)
        {
            myTank = GameReferee.P.GetLeftTank().GetTank();
        }
        else
        {
            myTank = GameReferee.P.GetRightTank().GetTank();
        }
        return myTank;
    }

    public float GetNearestDistance(Vector3 target)
    {
        return Vector3.Distance(target, shootingSim.GetNearestHitPoint(target));
    }

    bool IsMyTurn()
    {
        return GetMyTank().controller == GameReferee.P.GetCurrentTank();
    }

    /// <summary>
    /// Waits until the barrel has stopped, plus the long pause. It clears isWorking so a timer
    /// pause can no longer abort the shot, then picks the upgrade level by gun type and falls back
    /// to the ammo level. An unlisted combination fires at level 1.
    /// </summary>
    public IEnumerator AI_FIRE(Vector3 pos, Quaternion rot, float pow)
    {
        yield return new WaitForFixedUpdate();
        while (tankController.GetTank().IsMoveTube())
        {
            yield return new WaitForFixedUpdate();
        }

        yield return WAIT_B();
        isWorking = false;
        Ammo ammo = AmmoManager.GetAmmo(selectAmmo);
        if (ammo != null)
        {
            int upgradeLevel = 1;
            switch (ammo.gunType)
            {
                case GunType.AirForce:
                    upgradeLevel = airforce_upgradeLevel;
                    break;
                case GunType.Drone:
                    upgradeLevel = drone_upgradeLevel;
                    break;
                case GunType.Shield:
                    upgradeLevel = shield_upgradeLevel;
                    break;
                default:
                    switch (ammo.ammoLevel)
                    {
                        case AmmoLevel.Heavy:
                            upgradeLevel = heavyGun_upgradeLevel;
                            break;
                        case AmmoLevel.Medium:
                            upgradeLevel = mediumGun_upgradeLevel;
                            break;
                        case AmmoLevel.Light:
                            upgradeLevel = lightGun_upgradeLevel;
                            break;

                    }
                    break;

            }
            tankController.Fire(pos, rot, pow, selectAmmo, upgradeLevel);
        }
        else
        {
            Debug.Log("AmmoManager.GetAmmo not found :" + selectAmmo);
        }
    }

    /// <summary>
    /// Returns a whole number from 0 to 99.
    /// </summary>
    public static int GetAIRandom()
    {
        return UnityEngine.Random.Range(0, 100);
    }
    /// <summary>
    /// Both bounds are inclusive, so 0 to 30 covers 31 values.
    /// </summary>
    public static bool AIRandomSucess(int random, int from, int to)
    {
        return random >= from && random <= to;
    }

    /// <summary>
    /// Succeeds on persent + 1 of the 100 possible values. For example, 50 gives 51%, and 99 or
    /// more always succeeds.
    /// </summary>
    public static bool AIRandomSucess(int persent)
    {
        int r = GetAIRandom();
        return r >= 0 && r <= persent;
    }
    bool isDestroy = false;
    /// <summary>
    /// Setting isDestroy first makes any chat helper still running return early. All coroutines on
    /// the component are then stopped.
    /// </summary>
    public void OnDrstroy()
    {
        isDestroy = true;
        if (AI_MAIN_Coroutine != null) StopCoroutine(AI_MAIN_Coroutine);
        StopAllCoroutines();
    }

    /// <summary>
    /// One candidate action and its weight h. AI_MAIN chooses the action with the highest positive
    /// weight.
    /// </summary>
    [System.Serializable]
    class AI_STATES_CLASS
    {
        public string actName;
        public float h;
    }
    Coroutine AI_MAIN_Coroutine;
    /// <summary>
    /// angle is already the tube angle (-sweep + 90). pos and rot are the simulator's transform at
    /// the winning angle, and they are passed to TankController.Fire.
    /// </summary>
    public class SimShootData
    {
        public float nearDistance;
        public float power;
        public Quaternion rot;
        public float angle;
        public Vector3 pos;
        public bool isFail;

        public override string ToString()
        {
            return "power : " + power + " rot : " + rot + " angle " + angle + " pos : " + pos;
        }
    }
}
