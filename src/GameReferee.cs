/*
 * Runs a two-tank, turn-based match as a scene-wide singleton. Awake publishes the instance in P,
 * and StratReferee spawns both tanks from Match data, drives them into place and opens the first
 * turn. FixedUpdate advances the turn clock, plays warning ticks, ends a turn on timeout and
 * speeds up time after the app resumes from a pause. A shot or a timeout runs _TurnProcess, which
 * waits for projectiles, drones, aircraft and balloons to settle, decides whether the game has
 * ended, applies sky-object changes and flips the turn. In online games the active side fills
 * _network_game_data and sends it, and the other side replays it in __ReceivedGameTurnData, while
 * Training matches are driven by two scripted tutorial coroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameReferee : MonoBehaviour
{
	/// <summary>
	/// Parameterless callback type for onChangeTurn, which SimpleChangeTurn raises after the turn
	/// flips.
	/// </summary>
	public delegate void VOID();

	/// <summary>
	/// Assigned in Awake. The static GetLeftTurn reads P.turnCounter, so it works only after a
	/// referee has awoken.
	/// </summary>
	public static GameReferee P;

	/// <summary>
	/// Assigned in _StartReferer. It stays null until then, and FirstTurn checks it before use.
	/// </summary>
	private TankController leftTankController;

	private TankController rightTankController;

	public BulletBase currentBullet;

	public Balloon currentBalloon;

	public Helicpter currentHelicopter;

	public AirForce currentAirForce;

	public Bank bigBank;

	public Bank smallBank;

	/// <summary>
	/// Frame for the current turn's network message. Reset_NetworkGameData replaces it, OnFire and
	/// _TurnProcess add keys to it, and _TurnProcess sends it on the owner's online turn. Every
	/// write is guarded by a null check.
	/// </summary>
	public DataFrame _network_game_data;

	/// <summary>
	/// When set at turn processing, ACTIVE_SHIELD and shieldBuffer_Shield_Upgrade go into the frame
	/// and the flag is cleared. The receiver then calls ShieldShow_Net with that upgrade.
	/// </summary>
	public bool shieldBuffer;

	public int shieldBuffer_Shield_Upgrade;

	/// <summary>
	/// The turn clock advances only while this is true. StartTimer sets it, while PauseTimer and
	/// StopTimer clear it.
	/// </summary>
	private bool isStartedTimer;

	/// <summary>
	/// Each entry's turnCounter grows by one per processed turn, and once it reaches 1 the entry is
	/// hidden at the end of the turn.
	/// </summary>
	public List<Balloon> bulletBullons = new List<Balloon>();

	/// <summary>
	/// Live projectiles added through AddBullet and RemoveBullet. An empty list is the signal, in
	/// every turn coroutine, that shots have finished.
	/// </summary>
	private List<BulletBase> bullets = new List<BulletBase>();

	/// <summary>
	/// An obstacle with turnLife -1 never expires. Any other obstacle is hidden once its
	/// turnCounter reaches turnLife.
	/// </summary>
	public List<Obstacle> obstacles = new List<Obstacle>();

	public List<PickupItems> pickupItems = new List<PickupItems>();

	public List<GCoin> gCoins = new List<GCoin>();

	public SessionPosition turn;

	public Transform groundDeformRoot;

	/// <summary>
	/// Seconds elapsed in the current turn. GetWeightTime compares it with turnTime, and it is sent
	/// in frames so the receiver can wait until its own clock reaches the sender's.
	/// </summary>
	public float timer;

	public TutorialItem uiTutorial;

	private bool fastTurnNoticeShown;

	public int full_turnCounter;

	/// <summary>
	/// Counts turns handed to the local side. A win with this at 2 or less triggers
	/// MissionManager.OnWinLessTowTurn.
	/// </summary>
	private int owner_turnCounter;

	public Vector3 lastBulletPos = new Vector3(0f, 0f, 0f);

	/// <summary>
	/// Grows by one per processed turn. GetLeftTurn subtracts it from Match.GetTurns(), so 20 turns
	/// with 18 processed leaves 2.
	/// </summary>
	public int turnCounter;

	private int turnCounter_not_heli_balloon;

	/// <summary>
	/// Reset to 0 while no balloon exists and increased per turn while one does. If a balloon
	/// spawns at the end of turn N, the counter reads 1 in turn N+1 and 2 in turn N+2, when the
	/// balloon is hidden.
	/// </summary>
	private int balloon_turnCounter;

	/// <summary>
	/// How long projectiles have existed without a break. ExistBullet requires more than 0.2 s, so
	/// a shot that disappears within a few fixed steps is not counted.
	/// </summary>
	private float existBulletTimer;

	private DateTime lastPauseGameTime;

	[HideInInspector]
	public TankObstacle[] tankObstacles;

	/// <summary>
	/// Accumulates while the opponent's turn is over time. At 0.5 s it switches GameManager.P.freez
	/// on.
	/// </summary>
	private float goToFreezModeTimer;

	private bool gameReferIsStarted;

	/// <summary>
	/// Latch that keeps OnOpponentTimeEnd to one call per overrun. FixedUpdate clears it when the
	/// overrun ends.
	/// </summary>
	private bool opponentTimeEnd;

	private bool timeSimulateing;

	/// <summary>
	/// Game seconds still to be replayed at 40x time scale after the app resumes. Set in
	/// OnApplicationPause and consumed in FixedUpdate.
	/// </summary>
	private float simulateTimeLeft;

	/// <summary>
	/// True while _TurnProcess runs. It blocks OnDestroyTank and the overrun freeze, and makes
	/// incoming frames wait.
	/// </summary>
	private bool isTurning;

	public Tank leftTank { get; private set; }

	public Tank rightTank { get; private set; }

	public bool endGame { get; private set; }

	/// <summary>
	/// Helicopter time captured at the moment of firing. It is sent as heli_fixTime so the
	/// receiving side can set its helicopter to the same point.
	/// </summary>
	public float fireSkywaytime { get; set; }

	/// <summary>
	/// Recomputed at start and on every processed turn through GetTurnTime, so it shrinks once
	/// fast-turn mode begins.
	/// </summary>
	public static float turnTime { get; private set; }

	public event VOID onChangeTurn;

	/// <summary>
	/// Only TankObstacle objects present at Awake are collected, and _StartReferer shows and
	/// refreshes each of them.
	/// </summary>
	private void Awake()
	{
		P = this;
		timer = 0f;
		tankObstacles = UnityEngine.Object.FindObjectsOfType<TankObstacle>();
	}

	private void Start()
	{
		isStartedTimer = false;
		// Gives turnTime a value before the referee starts. _StartReferer recomputes it with
		// fast-turn mode taken into account.
		turnTime = Match.GetTurnTime();
	}

	public void HideBanks()
	{
		UnityEngine.Debug.Log("HideBanks");
		smallBank.gameObject.SetActive(value: false);
		bigBank.gameObject.SetActive(value: false);
	}

	public void ShowBanks()
	{
		UnityEngine.Debug.Log("ShowBanks");
		smallBank.gameObject.SetActive(value: true);
		bigBank.gameObject.SetActive(value: true);
	}

	public void Reset_NetworkGameData()
	{
		// Starts an empty frame tagged as turn data, which drops any keys written for an earlier
		// turn.
		_network_game_data = new DataFrame();
		_network_game_data.body = "GAME_TURN_DATA";
	}

	/// <summary>
	/// Unlike PauseTimer, this also zeroes the clock, so the next StartTimer begins a fresh turn.
	/// </summary>
	public void StopTimer()
	{
		isStartedTimer = false;
		timer = 0f;
	}

	public void PauseTimer()
	{
		isStartedTimer = false;
	}

	public bool IsPauseTimer()
	{
		return !isStartedTimer;
	}

	/// <summary>
	/// Resuming the clock cancels a weak-connection notice still queued by OnOpponentTimeEnd.
	/// </summary>
	public void StartTimer()
	{
		isStartedTimer = true;
		CancelInvoke("ShowOpponetLowConnection");
	}

	public void ResetTimer()
	{
		timer = 0f;
	}

	public void StratReferee()
	{
		StartCoroutine(_StartReferer());
	}

	public bool IsTimeSimulating()
	{
		return timeSimulateing;
	}

	public bool IsTurning()
	{
		return isTurning;
	}

	private void OnStartFastTurnMode()
	{
		NotificationMessage ntMessage = new NotificationMessage(string.Empty, "FAST TURN STARTED !");
		MessageBox.Show_Notification(ntMessage, 4f);
		AudioManager.PlayMusic("fastTurn", 0.5f);
	}

	/// <summary>
	/// True once the turns left fall to Match.GetFastTurn() or below. With a fast-turn value of 5,
	/// 20 turns and 15 processed, 5 turns are left and the mode is on.
	/// </summary>
	public bool IsFastTurnMode()
	{
		return Match.GetFastTurn() >= GetLeftTurn();
	}

	private float GetTurnTime()
	{
		if (IsFastTurnMode())
		{
			return Match.GetFastTurnTime();
		}
		return Match.GetTurnTime();
	}

	/// <summary>
	/// Setup order matters. Both tanks are spawned and configured, the first turn is chosen, the
	/// tanks drive to their start positions, obstacles appear, and only after both tanks stop are
	/// input, the clock and the first turn enabled.
	/// </summary>
	private IEnumerator _StartReferer()
	{
		AudioManager.StopMusic(4f);
		turnTime = GetTurnTime();
		if (!Match.IsExistBank())
		{
			HideBanks();
		}
		if (Match.GetMatchType() == MatchType.Training)
		{
			ControlPanel.p.DisableAll();
			Revolver.instance.GetInventoeyContetnt();
		}
		if (Match.GetMatchType() == MatchType.EditorTest)
		{
			Inventory.SetOfflineDefault();
			Revolver.instance.GetInventoeyContetnt();
		}
		GameObject tankObject = null;
		Tank tank = null;
		TankController tankC = null;
		TankProperties tankP = null;
		tankObject = UnityEngine.Object.Instantiate(TankManager.GetTankPrefab(Match.GetLeftPlayer().tankData));
		tankP = tankObject.GetComponent<TankProperties>();
		tank = tankP.tank;
		tankC = tankP.tankController;
		tankP.tankController.GetTank().SetPower(0.12f, 0);
		tankP.SetTankData(Match.GetLeftPlayer().tankData);
		tank.defenceLevel = Match.GetLeftPlayer().defenceLevel;
		// Spawns the tank 20 units beyond its start point, so it drives in when xTimePos is later
		// set to the start distance. With a start distance of 10 it spawns at -30 and drives to
		// -10.
		tankC.xTimePos = (0f - Match.GetStartDistacne()) - 20f;
		tank.sessionPosition = SessionPosition.Left;
		leftTankController = tankC;
		leftTank = tank;
		tankObject = UnityEngine.Object.Instantiate(TankManager.GetTankPrefab(Match.GetRightPlayer().tankData));
		tankP = tankObject.GetComponent<TankProperties>();
		tank = tankP.tank;
		tankC = tankP.tankController;
		tankP.tankController.GetTank().SetPower(0.12f, 0);
		tankP.SetTankData(Match.GetRightPlayer().tankData);
		tank.defenceLevel = Match.GetRightPlayer().defenceLevel;
		tankC.xTimePos = Match.GetStartDistacne() + 20f;
		tank.sessionPosition = SessionPosition.Right;
		rightTankController = tankC;
		rightTank = tank;
		if (Match.GetMatchType() == MatchType.Training && rightTankController.transform.Find("trainer"))
		{
			rightTankController.transform.Find("trainer").gameObject.SetActive(value: true);
		}
		leftTankController.GetTank().sessionPosition = SessionPosition.Left;
		rightTankController.GetTank().sessionPosition = SessionPosition.Right;
		turn = Match.GetFirstTurn();
		if (Match.GetRightPlayer().isBot)
		{
			rightTankController.ai.SetAsBot(Match.GetRightPlayer().level);
		}
		if (Match.GetLeftPlayer().isBot)
		{
			leftTankController.ai.SetAsBot(Match.GetLeftPlayer().level);
		}
		// Health starts at the league coin stake. The winner's remaining health later becomes the
		// winner coins.
		leftTankController.GetTank().health = Match.GetLeagueCoins();
		rightTankController.GetTank().health = Match.GetLeagueCoins();
		// Offline matches overwrite Match.GetFirstTurn() with a coin flip.
		if (Match.GetMatchType() == MatchType.Offline)
		{
			if (UnityEngine.Random.Range(0f, 1f) > 0.5f)
			{
				turn = SessionPosition.Left;
			}
			else
			{
				turn = SessionPosition.Right;
			}
		}
		yield return Util.FIXED_WAIT(0.4f);
		leftTankController.xTimePos = 0f - Match.GetStartDistacne();
		rightTankController.xTimePos = Match.GetStartDistacne();
		yield return Util.FIXED_WAIT(1f);
		foreach (TankObstacle tankObstacle in tankObstacles)
		{
			tankObstacle.Show();
			tankObstacle.Refresh();
		}
		yield return Util.FIXED_WAIT(2f);
		// Polls every 0.1 s until both tanks finish driving in.
		while (leftTank.IsMoveing() || rightTank.IsMoveing())
		{
			yield return Util.FIXED_WAIT(0.1f);
		}
		// Decides who may give input on the first turn. Training starts locked, offline is open,
		// online follows whose turn it is, and otherwise a bot's turn locks input.
		if (Match.GetMatchType() == MatchType.Training)
		{
			GameManager.SetCanUse(state: false);
		}
		else if (Match.GetMatchType() == MatchType.Offline)
		{
			GameManager.SetCanUse(state: true);
		}
		else if (GameManager.P.IsOnlineGame())
		{
			GameManager.P.canUse = IsOwnerTurn();
		}
		else if (GetCurrentTank().ai.isBot)
		{
			GameManager.P.canUse = false;
		}
		else
		{
			GameManager.P.canUse = true;
		}
		// Set before FirstTurn and StartTimer because FixedUpdate's timeout and overrun checks
		// depend on it.
		gameReferIsStarted = true;
		FirstTurn();
		StartTimer();
		if (Match.GetMatchType() == MatchType.Training)
		{
			switch (TutorialManager.tutorialTag)
			{
			case "FirstTutorial":
				StartCoroutine(FirstTutorial());
				break;
			case "SecondTutorial":
				StartCoroutine(SecondTutorial());
				break;
			}
		}
		Match.RizeNetworkBuffer();
	}

	public bool GameRefereeIsStarted()
	{
		return gameReferIsStarted;
	}

	private void HiedAllPickupItems()
	{
		for (int i = 0; i < pickupItems.Count; i++)
		{
			if (pickupItems[i] != null)
			{
				pickupItems[i].gameObject.SetActive(value: false);
			}
		}
	}

	public void ShowPickupItemsWithRandomSeed(int seed)
	{
		// Seeding the shared random generator picks the same items for any caller that uses the
		// same seed and list order. The seed is applied even when the list is empty.
		UnityEngine.Random.InitState(seed);
		// The integer Range excludes its upper bound, so this makes 1 to 4 picks. Picks can repeat
		// an index, so fewer distinct items may appear.
		int pickCount = UnityEngine.Random.Range(1, 5);
		if (pickupItems.Count <= 0)
		{
			return;
		}
		for (int i = 0; i < pickCount; i++)
		{
			int index = UnityEngine.Random.Range(0, pickupItems.Count);
			if (pickupItems[index] != null)
			{
				pickupItems[index].gameObject.SetActive(value: true);
			}
		}
	}

	public void AddToBigBank(float coins)
	{
		if (bigBank != null)
		{
			bigBank.SetValue(bigBank.GetCoins() + coins);
		}
	}

	public void AddToSmallBank(float coins)
	{
		Debug.Log("AddToSmallBank " + coins);
		if (smallBank != null)
		{
			smallBank.SetValue(smallBank.GetCoins() + coins);
		}
	}

	public float GetAllBigBank()
	{
		// Returns the stored coins and empties the bank, then plays the collect sound.
		float result = bigBank.coins;
		bigBank.coins = 0f;
		if (bigBank != null)
		{
			bigBank.SetValue(0f);
		}
		AudioManager.PlayFxClip("CollectPackCoins");
		return result;
	}

	public float GetAllSmallBank()
	{
		float result = smallBank.coins;
		smallBank.coins = 0f;
		if (smallBank != null)
		{
			smallBank.SetValue(0f);
		}
		AudioManager.PlayFxClip("CollectPackCoins");
		return result;
	}

	/// <summary>
	/// Fraction of the turn used. With a turnTime of 20 and a timer of 15 it returns 0.75, and any
	/// value of 1 or more means time is up.
	/// </summary>
	public float GetWeightTime()
	{
		return timer / turnTime;
	}

	public float GetWeightTime(float offset)
	{
		return (timer + offset) / turnTime;
	}

	/// <summary>
	/// Intentionally empty. It serves only as an Invoke target, so IsInvoking("TimeAudioShot")
	/// tells FixedUpdate whether a tick cooldown is still pending.
	/// </summary>
	private void TimeAudioShot()
	{
	}

	private void OnOpponentTimeEnd()
	{
		opponentTimeEnd = true;
		// The notice appears 2 s later unless StartTimer cancels it first.
		Invoke("ShowOpponetLowConnection", 2f);
	}

	private void ShowOpponetLowConnection()
	{
		NotificationMessage ntMessage = new NotificationMessage(string.Empty, "Opponent connection is weak. Please wait...");
		MessageBox.Show_Notification(ntMessage, 3f);
	}

	private void FixedUpdate()
	{
		// The clock never runs in Training or EditorTest, so time-outs cannot occur there.
		if (Match.GetMatchType() != MatchType.Training && Match.GetMatchType() != MatchType.EditorTest && isStartedTimer && gameReferIsStarted)
		{
			timer += Time.fixedDeltaTime;
		}
		// Counts overrun time on the opponent's turn while no turn processing is running. In local
		// match types IsOwnerTurn is always true, so this branch only applies online.
		if (!IsOwnerTurn() && GetWeightTime() >= 1f && !isTurning && gameReferIsStarted)
		{
			goToFreezModeTimer += Time.fixedDeltaTime;
			if (!opponentTimeEnd)
			{
				OnOpponentTimeEnd();
			}
		}
		else
		{
			opponentTimeEnd = false;
			goToFreezModeTimer = 0f;
		}
		// Warning ticks play every 0.5 s after 70% of the turn and every 0.2 s after 85%. With a
		// turnTime of 20, ticks start at 14 s and speed up at 17 s.
		if (isStartedTimer)
		{
			float weightTime = GetWeightTime();
			if (weightTime > 0.85f)
			{
				if (!IsInvoking("TimeAudioShot"))
				{
					AudioManager.PlayAudioFx(ShareResource.instance.timeAudioClip, 0.4f);
					Invoke("TimeAudioShot", 0.2f);
				}
			}
			else if (weightTime > 0.7f && !IsInvoking("TimeAudioShot"))
			{
				AudioManager.PlayAudioFx(ShareResource.instance.timeAudioClip, 0.4f);
				Invoke("TimeAudioShot", 0.5f);
			}
		}
		else
		{
			CancelInvoke("TimeAudioShot");
		}
		GameManager.P.freez = goToFreezModeTimer >= 0.5f;
		// Pausing the clock first makes this branch fire once per timeout. Online, only the side
		// whose turn it is processes the timeout and sends END_TIMER, while the other side waits
		// for that frame.
		if (isStartedTimer && GetWeightTime() >= 1f)
		{
			GameManager.P.canUse = false;
			PauseTimer();
			if (GameManager.P.IsOnlineGame())
			{
				if (IsOwnerTurn())
				{
					Reset_NetworkGameData();
					_network_game_data.SetValue("END_TIMER", "True");
					StopCoroutine("_OnEndTimer");
					StartCoroutine("_OnEndTimer");
				}
			}
			else
			{
				StopCoroutine("_OnEndTimer");
				StartCoroutine("_OnEndTimer");
			}
		}
		// existBulletTimer resets to zero whenever the projectile list empties.
		if (GetBulletsCount() > 0)
		{
			existBulletTimer += Time.fixedDeltaTime;
		}
		else
		{
			existBulletTimer = 0f;
		}
		// Runs game time 40x faster until the stored catch-up seconds are used up, then restores
		// normal speed.
		if (simulateTimeLeft > 0f && GameNetwork.IsLogin())
		{
			simulateTimeLeft -= Time.fixedDeltaTime;
			Time.timeScale = 40f;
			timeSimulateing = true;
		}
		else
		{
			Time.timeScale = 1f;
			timeSimulateing = false;
		}
	}

	private void OnApplicationPause(bool pauseState)
	{
		// Ignored during the first second and after a forced disconnect. Only logged-in sessions
		// catch up.
		if (!GameNetwork.isForceDisconnect && Time.time > 1f && GameNetwork.IsLogin())
		{
			if (pauseState)
			{
				lastPauseGameTime = DateTime.Now;
				return;
			}
			// Time away is clamped to 25 s, and gaps of 0.3 s or less are ignored. Being away for
			// 60 s replays 25 s of game time.
			float awaySeconds = (float)(DateTime.Now - this.lastPauseGameTime).TotalSeconds;
			awaySeconds = Mathf.Clamp(awaySeconds, 0f, 25f);
			if (awaySeconds > 0.3f)
			{
				Debug.Log("MinimazedGameDelay " + awaySeconds + " from " + Time.fixedTime + " to " + (Time.fixedTime + awaySeconds));
				simulateTimeLeft = awaySeconds;
				timeSimulateing = true;
			}
		}
	}

	private void OnChangeCoin()
	{
		if (UIManager.P != null)
		{
			UIManager.P.OnChangeCoin();
		}
	}

	public void OnMyTurn()
	{
	}

	/// <summary>
	/// True only after projectiles have existed for more than 0.2 s, which the tutorials use to
	/// detect that a shot was really fired.
	/// </summary>
	public bool ExistBullet()
	{
		return existBulletTimer > 0.2f;
	}

	/// <summary>
	/// Returns the same value as GetBulletsCount.
	/// </summary>
	public int GetBulletCount()
	{
		return bullets.Count;
	}

	public void GameInput_Off()
	{
		GameManager.P.canUse = false;
	}

	public void OnHitBullet(BulletBase bullet)
	{
		Debug.Log(bullet._hitPoint.x + "   " + bullet._hitPoint.y);
	}

	/// <summary>
	/// Ignored once the game has ended or while a turn is being processed. Online, only the side
	/// whose turn it is reacts, and only when the destroyed tank is the active tank, sending
	/// DESTROY_TANK with its timer.
	/// </summary>
	public void OnDestroyTank(Tank tank)
	{
		if (!endGame && !isTurning)
		{
			if (GameManager.P.IsOnlineGame())
			{
				if (IsOwnerTurn() && GetCurrentTank().GetTank() == tank)
				{
					Reset_NetworkGameData();
					_network_game_data.SetValue("DESTROY_TANK", "True");
					_network_game_data.SetValue("timer", timer);
					StopCoroutine("_OnDestroyTank");
					StartCoroutine("_OnDestroyTank");
				}
			}
			else
			{
				StopCoroutine("_OnDestroyTank");
				StartCoroutine("_OnDestroyTank");
			}
		}
	}

	/// <summary>
	/// Sets the camera effect from the gun type and records helicopter and clock values in the
	/// frame on the local or owner side. It notifies both tanks and stops the clock.
	/// </summary>
	public void OnFire(Tank tank, GunType gunType = GunType.TankGun)
	{
		if (gunType == GunType.Drone)
		{
			GameCamera.P.camEffectOffset = CameraEffectOffset.DroneZoomBack;
		}
		else if (gunType == GunType.AirForce)
		{
			GameCamera.P.camEffectOffset = CameraEffectOffset.AirforceZoomBack;
		}
		else if (tank.sessionPosition == SessionPosition.Left)
		{
			GameCamera.P.camEffectOffset = CameraEffectOffset.Left;
		}
		else
		{
			GameCamera.P.camEffectOffset = CameraEffectOffset.Right;
		}
		if (currentHelicopter != null)
		{
			fireSkywaytime = currentHelicopter.GetTime();
		}
		if (!GameManager.P.IsOnlineGame() || IsOwnerTurn())
		{
			if (_network_game_data != null)
			{
				_network_game_data.SetValue("heli_fixTime", fireSkywaytime);
				_network_game_data.SetValue("timer", timer);
			}
		}
		GetLeftTank().GetTank().OnFireTank(tank);
		GetRightTank().GetTank().OnFireTank(tank);
		PauseTimer();
		// Training skips turn processing because the tutorial coroutines change turns themselves.
		if (Match.GetMatchType() != MatchType.Training)
		{
			StartCoroutine(_TurnProcess());
		}
	}

	public void OnReceivedGameTurnData(DataFrame packet)
	{
		StartCoroutine(__ReceivedGameTurnData(packet));
	}

	/// <summary>
	/// Replays an opponent's turn in stages. It waits until this side is idle and not on its own
	/// turn, syncs the clock and tank position, aims, then performs destroy, timeout or fire. After
	/// effects settle, it applies the sky-object changes the sender decided.
	/// </summary>
	private IEnumerator __ReceivedGameTurnData(DataFrame packet)
	{
		Debug.LogWarning(packet.ToString());
		if (GameManager.P.freez)
		{
			GameManager.P.freez = false;
		}
		// Waits until local turn processing ends and the turn has passed to the opponent.
		while (isTurning || IsOwnerTurn())
		{
			yield return new WaitForFixedUpdate();
		}
		int opponentLatency = 0;
		if (packet.HasValue("Latency"))
		{
			opponentLatency = packet.GetInt("Latency");
		}
		// "fromTank" holds a sessionPosition name. "Left" selects the left controller, and any
		// other value selects the right one.
		TankController tankController = ((!packet.GetString("fromTank").Equals("Left")) ? GetRightTank() : GetLeftTank());
		// Except on a timeout, it waits until the local clock reaches the sender's timer, so the
		// replayed action happens at the same point in the turn.
		if (!packet.HasValue("END_TIMER"))
		{
			float senderTimer = packet.GetFloat("timer");
			while (timer < senderTimer)
			{
				yield return new WaitForFixedUpdate();
			}
		}
		Tank tank = tankController.GetTank();
		// Drives the tank to the sent position, waits for it to stop, then snaps it to the exact
		// value.
		tankController.NET_SetxTimePos(packet.GetFloat("tankXPos"));
		yield return new WaitForFixedUpdate();
		while (tank.IsMoveing())
		{
			yield return new WaitForFixedUpdate();
		}
		tankController.Set_XPositionForce(packet.GetFloat("tankXPos"));
		yield return new WaitForFixedUpdate();
		yield return new WaitForFixedUpdate();
		// Aim is replayed only when both the angle and its timing were sent.
		if (packet.HasValue("FireAngle") && packet.HasValue("AngleTime"))
		{
			tankController.SetTubeAngle(packet.GetFloat("FireAngle"), packet.GetFloat("AngleTime"), force: false);
			while (tankController.GetTank().IsMoveTube())
			{
				yield return new WaitForFixedUpdate();
			}
			yield return new WaitForFixedUpdate();
		}
		if (packet.HasValue("ACTIVE_SHIELD"))
		{
			tankController.GetTank().ShieldShow_Net(packet.GetInt("Shield_Upgrade"));
		}
		// Destroy and timeout frames run the same turn processing locally. Only frames carrying
		// FIRE produce a shot.
		if (packet.HasValue("DESTROY_TANK"))
		{
			Debug.Log("Net DESTROY_TANK ");
			yield return _OnDestroyTank();
		}
		else if (packet.HasValue("END_TIMER"))
		{
			Debug.Log("Net End timer");
			yield return _OnEndTimer();
		}
		else
		{
			while (tankController.GetTank().IsMoveTube())
			{
				yield return new WaitForFixedUpdate();
			}
			if (packet.HasValue("FIRE"))
			{
				// A drone attack waits until the drone is gone before continuing.
				if (packet.HasValue("DRONE_ATTACT"))
				{
					Ammo currentAmmo = AmmoManager.GetAmmo("Drone");
					Drone.MakeNewDrone(tankController.GetTank(), tankController.ai.GetEnamyTank(), packet.GetInt("DRONE_UPGRADE"), currentAmmo);
					do
					{
						yield return new WaitForFixedUpdate();
					}
					while (Drone.currentDrone != null);
				}
				else if (packet.HasValue("AIR_FORCE_ATTACT"))
				{
					Ammo ammo = AmmoManager.GetAmmo("AirForce");
					AirForce airForce = AirForce.MakeNewAirforce(packet.GetInt("AIR_FORCE_UPGRADE"), ammo);
					airForce.NET_AttactFromTank(tankController.GetTank());
				}
				else
				{
					// Aligns the helicopter to the sender's time before firing, so hits against it
					// resolve the same way on both sides.
					if (currentHelicopter != null && !currentHelicopter.endWork && packet.HasValue("heli_fixTime"))
					{
						currentHelicopter.SetTime(packet.GetFloat("heli_fixTime"));
					}
					tankController.NET_Fire(packet);
				}
			}
		}
		yield return new WaitForFixedUpdate();
		while (GetBulletsCount() > 0)
		{
			yield return new WaitForFixedUpdate();
		}
		yield return new WaitForFixedUpdate();
		if (currentAirForce != null)
		{
			while (currentAirForce.IsWorking())
			{
				yield return new WaitForFixedUpdate();
			}
		}
		while (Drone.currentDrone != null)
		{
			yield return new WaitForFixedUpdate();
		}
		if (packet.HasValue("CREATE_HELICOPTER"))
		{
			int helicopterIndex = packet.GetInt("Helicopter_index");
			// Sky objects are spawned here only for indexes within the prefab list.
			if (helicopterIndex >= 0 && helicopterIndex < ShareResource.instance.helicopter_perfabs.Count())
			{
				Helicpter helicopter = UnityEngine.Object.Instantiate(ShareResource.instance.helicopter_perfabs[helicopterIndex], Vector3.zero, Quaternion.identity).GetComponent<Helicpter>();
				helicopter.rightToLeft = packet.GetBoolean("Helicopter_leftToRight");
				helicopter.giftMode = packet.GetInt("giftMode");
				// Combined latency in seconds scaled by speed and fixed step. With 80 ms + 120 ms,
				// a speed of 5 and a step of 0.02, the offset is 0.2 × 5 × 0.02 = 0.02.
				helicopter.AddOffsetTime((opponentLatency / 1000f + GameNetwork.GetNetworkLatency() / 1000f) * helicopter.speed * Time.fixedDeltaTime);
				LogScreen.AddLog("CREATE_HELICOPTER");
			}
		}
		if (packet.HasValue("DESTROY_HELICOPTER"))
		{
			if (currentHelicopter != null)
			{
				UnityEngine.Object.Destroy(currentHelicopter.gameObject);
			}
			LogScreen.AddLog("DESTROY_HELICOPTER");
		}
		if (packet.HasValue("CREATE_BALLOON"))
		{
			int balloonIndex = packet.GetInt("Balloon_index");
			if (balloonIndex >= 0 && balloonIndex < ShareResource.instance.balloon_perfabs.Count())
			{
				Balloon balloon = UnityEngine.Object.Instantiate(ShareResource.instance.balloon_perfabs[balloonIndex], Vector3.zero, Quaternion.identity).GetComponent<Balloon>();
				balloon.targetPoint = packet.GetVector3("balloonTargetPoint");
				balloon.Show();
			}
		}
		if (packet.HasValue("HIDE_BALLOON") && currentBalloon != null)
		{
			currentBalloon.Hide();
			// Waits for the hidden balloon to be removed before the replay ends.
			while (currentBalloon != null)
			{
				yield return new WaitForFixedUpdate();
			}
		}
	}

	public void AI_EndTimer()
	{
		StartCoroutine(_OnEndTimer());
	}

	/// <summary>
	/// Processes one finished turn. It advances counters, decides sky-object changes on the
	/// authoritative side, sends the frame, waits for every effect to settle, picks a winner, and
	/// then either opens the next turn or plays out the end of the game.
	/// </summary>
	private IEnumerator _TurnProcess()
	{
		isTurning = true;
		if (currentBalloon == null)
		{
			balloon_turnCounter = 0;
		}
		else
		{
			balloon_turnCounter++;
		}
		foreach (Balloon bulletBullon in bulletBullons)
		{
			bulletBullon.turnCounter++;
		}
		foreach (Obstacle obstacle in obstacles)
		{
			obstacle.turnCounter++;
		}
		turnCounter++;
		turnTime = GetTurnTime();
		bool flagMake_Heli = false;
		bool flagLeftRight_Heli = false;
		int heliGiftMode = 0;
		bool flagDestroy_Heli = false;
		int index = 0;
		bool flagMake_Balloon = false;
		Vector3 balloonTargetPoint = Vector3.zero;
		// Integer division floors the average, so levels 7 and 10 give 8.
		int averageLevel = (Match.GetLeftPlayer().level + Match.GetRightPlayer().level) / 2;
		bool flagHide_Balloon = false;
		// Only the authoritative side rolls sky objects: offline, online against a bot, or the
		// owner's own two-player turn.
		if (!GameManager.P.IsOnlineGame() || GameManager.P.IsOnlineBot() || (GameManager.P.IsOnlineTowPlayer() && IsOwnerTurn()))
		{
			string skyObject = "NONE";
			// A level-based curve decides whether any sky object appears, and a second roll
			// chooses balloon or helicopter. The prefab index range widens with level: 0-3 from
			// 10, 0-2 from 8, 0-1 from 5. Below 5 a balloon uses index 0 and no helicopter is
			// made.
			if (TankAi.AIRandomSucess((int)ShareResource.instance.levelToExistSkyObject_Curve.Evaluate(averageLevel)))
			{
				int aIRandom = TankAi.GetAIRandom();
				if (TankAi.AIRandomSucess(aIRandom, 0, 60))
				{
					skyObject = "BALLOON";
					if (averageLevel >= 10)
					{
						index = UnityEngine.Random.Range(0, 4);
					}
					else if (averageLevel >= 8)
					{
						index = UnityEngine.Random.Range(0, 3);
					}
					else if (averageLevel >= 5)
					{
						index = UnityEngine.Random.Range(0, 2);
					}
					else
					{
						index = 0;
					}
				}
				else
				{
					skyObject = "HELICOPTER";
					if (averageLevel >= 10)
					{
						index = UnityEngine.Random.Range(0, 4);
					}
					else if (averageLevel >= 8)
					{
						index = UnityEngine.Random.Range(0, 3);
					}
					else if (averageLevel >= 5)
					{
						index = UnityEngine.Random.Range(0, 2);
					}
					else
					{
						skyObject = "NONE";
					}
				}
			}
			// A new helicopter is planned only when none exists. giftMode is drawn from 0 to 399.
			if (skyObject.Equals("HELICOPTER") && currentHelicopter == null)
			{
				flagMake_Heli = true;
				flagLeftRight_Heli = UnityEngine.Random.Range(0f, 1f) > 0.5f;
				heliGiftMode = UnityEngine.Random.Range(0, 400);
				if (GameManager.P.IsOnlineGame() && _network_game_data != null)
				{
					_network_game_data.SetValue("CREATE_HELICOPTER", "TRUE");
					_network_game_data.SetValue("Helicopter_index", index);
					_network_game_data.SetValue("Helicopter_leftToRight", flagLeftRight_Heli);
					_network_game_data.SetValue("giftMode", heliGiftMode);
				}
			}
			if (currentHelicopter != null && currentHelicopter.isEndWay)
			{
				flagDestroy_Heli = true;
				if (GameManager.P.IsOnlineGame() && _network_game_data != null)
				{
					_network_game_data.SetValue("DESTROY_HELICOPTER", "TRUE");
				}
			}
			if (skyObject.Equals("BALLOON") && currentBalloon == null)
			{
				flagMake_Balloon = true;
				if (UnityEngine.Random.Range(0f, 1f) > 0.5f)
				{
					balloonTargetPoint = Vector3.Lerp(GameResourceManager.P.baloon_l_l.position, GameResourceManager.P.baloon_l_r.position, UnityEngine.Random.Range(0f, 1f));
				}
				else
				{
					balloonTargetPoint = Vector3.Lerp(GameResourceManager.P.baloon_r_l.position, GameResourceManager.P.baloon_r_r.position, UnityEngine.Random.Range(0f, 1f));
				}
				if (GameManager.P.IsOnlineGame() && _network_game_data != null)
				{
					_network_game_data.SetValue("CREATE_BALLOON", "TRUE");
					_network_game_data.SetValue("Balloon_index", index);
					_network_game_data.SetValue("balloonTargetPoint", balloonTargetPoint);
				}
			}
			// A balloon that has lasted two turns is hidden.
			if (currentBalloon != null && balloon_turnCounter >= 2)
			{
				flagHide_Balloon = true;
				if (GameManager.P.IsOnlineGame() && _network_game_data != null)
				{
					_network_game_data.SetValue("HIDE_BALLOON", "TRUE");
				}
			}
		}
		if (shieldBuffer)
		{
			if (GameManager.P.IsOnlineGame() && _network_game_data != null)
			{
				_network_game_data.SetValue("ACTIVE_SHIELD", "TRUE");
				_network_game_data.SetValue("Shield_Upgrade", shieldBuffer_Shield_Upgrade);
			}
			shieldBuffer = false;
		}
		// The frame is sent before the settle waits, so the opponent can replay the shot while
		// this side waits.
		if (GameManager.P.IsOnlineGame() && IsOwnerTurn())
		{
			if (_network_game_data != null)
			{
				Tank tank = GetCurrentTank().GetTank();
				_network_game_data.SetValue("fromTank", tank.sessionPosition.ToString());
				_network_game_data.SetValue("tankXPos", tank.GetXPos());
				_network_game_data.SetValue("Latency", GameNetwork.GetNetworkLatency());
			}
			if (_network_game_data != null)
			{
				Match.SendFrame(_network_game_data);
			}
		}
		// The projectile list is checked again after drones, aircraft and balloons have settled.
		yield return new WaitForFixedUpdate();
		while (GetBulletsCount() > 0)
		{
			yield return new WaitForFixedUpdate();
		}
		yield return new WaitForFixedUpdate();
		while (currentHelicopter != null && currentHelicopter.IsDestroying())
		{
			yield return new WaitForFixedUpdate();
		}
		yield return new WaitForFixedUpdate();
		if (currentAirForce != null)
		{
			while (currentAirForce.IsWorking())
			{
				yield return new WaitForFixedUpdate();
			}
		}
		while (Drone.currentDrone != null)
		{
			yield return new WaitForFixedUpdate();
		}
		while (currentBalloon != null && currentBalloon.IsMoveing())
		{
			yield return new WaitForFixedUpdate();
		}
		yield return new WaitForFixedUpdate();
		while (GetBulletsCount() > 0)
		{
			yield return new WaitForFixedUpdate();
		}
		yield return new WaitForFixedUpdate();
		SessionPosition winner = SessionPosition.None;
		// With no turns left, the healthier tank wins and a tie goes to Right. Otherwise a dead
		// tank loses, and if both are dead Right wins because the left check runs last.
		if (GetLeftTurn() <= 0)
		{
			NotificationMessage ntMessage = new NotificationMessage(string.Empty, "TURN OVER");
			MessageBox.Show_Notification(ntMessage, 4f);
			if (rightTankController.GetTank().health >= leftTankController.GetTank().health)
			{
				winner = SessionPosition.Right;
				endGame = true;
			}
			else
			{
				winner = SessionPosition.Left;
				endGame = true;
			}
		}
		else
		{
			if (rightTankController.GetTank().isDeath)
			{
				winner = SessionPosition.Left;
				endGame = true;
			}
			if (leftTankController.GetTank().isDeath)
			{
				winner = SessionPosition.Right;
				endGame = true;
			}
		}
		GameCamera.P.camEffectOffset = CameraEffectOffset.Normal;
		// Planned sky-object changes are applied only after effects settle, and only if the game
		// goes on.
		if (!endGame)
		{
			if (flagMake_Heli)
			{
				Helicpter helicopter = UnityEngine.Object.Instantiate(ShareResource.instance.helicopter_perfabs[index], Vector3.zero, Quaternion.identity).GetComponent<Helicpter>();
				helicopter.rightToLeft = flagLeftRight_Heli;
				helicopter.giftMode = heliGiftMode;
			}
			if (flagDestroy_Heli && currentHelicopter != null)
			{
				UnityEngine.Object.Destroy(currentHelicopter.gameObject);
			}
			if (flagMake_Balloon)
			{
				Debug.Log("@@@ make balloon");
				Balloon balloon = UnityEngine.Object.Instantiate(ShareResource.instance.balloon_perfabs[index], Vector3.zero, Quaternion.identity).GetComponent<Balloon>();
				balloon.targetPoint = balloonTargetPoint;
				balloon.Show();
			}
			if (flagHide_Balloon && currentBalloon != null)
			{
				currentBalloon.Hide();
			}
			// Projectile balloons that have lived through at least one turn are hidden.
			foreach (Balloon bulletBullon2 in bulletBullons)
			{
				if (bulletBullon2.turnCounter >= 1)
				{
					bulletBullon2.Hide();
				}
			}
			foreach (Obstacle obstacle2 in obstacles)
			{
				if (obstacle2.turnLife != -1 && obstacle2.turnCounter >= obstacle2.turnLife)
				{
					obstacle2.Hide();
				}
			}
			// Gives the owner's finished turn a one-second real-time pause, skipped during
			// catch-up.
			if (IsOwnerTurn() && !IsTimeSimulating())
			{
				yield return new WaitForSecondsRealtime(1f);
			}
			SimpleChangeTurn();
			OnChangeCoin();
			yield return new WaitForFixedUpdate();
			while (currentBalloon != null && currentBalloon.IsMoveing())
			{
				yield return new WaitForFixedUpdate();
			}
			foreach (Balloon item in bulletBullons)
			{
				if (item != null)
				{
					while (item != null && item.IsMoveing())
					{
						yield return new WaitForFixedUpdate();
					}
				}
			}
			if (GameManager.P.IsOnlineGame())
			{
				GameManager.P.canUse = turn == Match.GetMyPositoin();
			}
			else if (GetCurrentTank().ai.isBot)
			{
				GameManager.P.canUse = false;
			}
			else
			{
				GameManager.P.canUse = true;
			}
			// Stopping then starting zeroes the clock and runs it for the new turn.
			StopTimer();
			StartTimer();
			GetCurrentTank().GetTank().OnMyTurn();
			GetUnCurrentTank().GetTank().OnEndMyTurn();
		}
		else
		{
			if (currentBalloon != null)
			{
				currentBalloon.Hide();
			}
			GameManager.P.canUse = false;
			Tank winTank = null;
			// Online, the winning tank follows the computed winner. Offline it comes from
			// Match.GetWinnerPosition().
			if (GameManager.P.IsOnlineGame())
			{
				winTank = ((winner != SessionPosition.Left) ? GetRightTank().GetTank() : GetLeftTank().GetTank());
				yield return Util.FIXED_WAIT(2f);
				if (winTank == GetOwnerTank())
				{
					UIManager.PlayWinAnimation();
					yield return Util.FIXED_WAIT(0.5f);
					AudioManager.PlayAudioFx(ShareResource.instance.inGameWinHumanAudioClip, 0.6f);
				}
				else
				{
					AudioManager.PlayAudioFx(ShareResource.instance.inGameLoseHumanAudioClip, 0.6f);
				}
			}
			else
			{
				winTank = ((Match.GetWinnerPosition() != SessionPosition.Left) ? GetRightTank().GetTank() : GetLeftTank().GetTank());
			}
			if (winner == Match.GetMyPositoin())
			{
				if (Match.GetMatchType() != MatchType.Offline && Match.GetOpponentPlayer().isBot)
				{
					AnalyticsManager.DesignEvent(AnalyticsManager.Event.Action, AnalyticsManager.Event.WinWithBot, Match.GetOpponentPlayer().level.ToString());
				}
			}
			else
			{
				if (Match.GetMatchType() != MatchType.Offline && Match.GetOpponentPlayer().isBot)
				{
					AnalyticsManager.DesignEvent(AnalyticsManager.Event.Action, AnalyticsManager.Event.LoseWithBot, Match.GetOpponentPlayer().level.ToString());
				}
				NotificationMessage ntMessage = new NotificationMessage(string.Empty, "YOU LOSE");
				MessageBox.Show_Notification(ntMessage, 3f);
			}
			yield return Util.FIXED_WAIT(0.5f);
			if (endGame)
			{
				Debug.Log("Game End --> Game Refer");
				// The winner's remaining health becomes the winner coins.
				Match.SetWinnerCoins((int)winTank.health);
				if (winTank == GetOwnerTank())
				{
					// Passes the share of the stake kept. With 600 health left of a 1000 stake
					// this is 0.6.
					MissionManager.OnWin(winTank.health / Match.GetLeagueCoins());
					if (owner_turnCounter <= 2)
					{
						MissionManager.OnWinLessTowTurn();
					}
				}
				AnalyticsManager.DesignEvent(AnalyticsManager.Event.Action, AnalyticsManager.Event.FinishGameTurns, owner_turnCounter.ToString());
				yield return Util.FIXED_WAIT(1.5f);
				Match.FinishGame(winner);
			}
		}
		// Cleared only after the whole flow, including the end-of-game waits, so incoming frames
		// and tank-destroy events stay blocked until then.
		isTurning = false;
		// fastTurnNoticeShown makes the fast-turn notice show only once per match.
		if (!endGame && !fastTurnNoticeShown && IsFastTurnMode())
		{
			fastTurnNoticeShown = true;
			OnStartFastTurnMode();
		}
		if (!endGame)
		{
			UIManager.P.FastTurnMode(IsFastTurnMode());
		}
	}

	private IEnumerator _OnEndTimer()
	{
		PauseTimer();
		if (Match.GetMatchType() != MatchType.Training)
		{
			yield return _TurnProcess();
		}
		Debug.Log("OnEndTimer");
	}

	/// <summary>
	/// endGame is set before turn processing, so _TurnProcess takes its end-of-game branch.
	/// </summary>
	private IEnumerator _OnDestroyTank()
	{
		endGame = true;
		PauseTimer();
		if (Match.GetMatchType() != MatchType.Training)
		{
			yield return _TurnProcess();
		}
		Debug.Log("_OnDestroyTank");
	}

	/// <summary>
	/// Draws a guide curve from the left tank AI's simulated shot, which the tutorials ask the
	/// player to match.
	/// </summary>
	private FireWayPreview MakeFireWayPreview(Shooting shooting, float maxTime = 1.6f)
	{
		FireController.ForceShow = true;
		FireWayPreview fireWayPreview = FireController.MakeShootingCurveViewer(shooting);
		TankAi.SimShootData simShootData = leftTankController.ai.GetSimShootData();
		fireWayPreview.Change(simShootData.power, simShootData.rot, simShootData.pos, FireController.P.arrow_sprite, shooting.offset, maxTime);
		fireWayPreview.Show();
		fireWayPreview.progressIntensity = 1.2f;
		fireWayPreview.maxTime = maxTime;
		return fireWayPreview;
	}

	/// <summary>
	/// Scripted first lesson: a guided aim and shot, a scripted opponent move and shot, a
	/// move-slider lesson, switching ammo and a second guided shot. It then stores the completion
	/// flag and ends the match with Left as winner.
	/// </summary>
	private IEnumerator FirstTutorial()
	{
		FireController.SetProgressIntensity(0.7f);
		Debug.Log("FirstTutorial 1");
		Revolver.instance.GoToSlot(7);
		Coroutine aimSimulation = StartCoroutine(GetLeftTank().ai.SimulateShooting(GetRightTank().transform.position, AiSimType.DontHitToMountAndBaloon, 0f));
		TutorialManager.TutorialClass tutItem = TutorialManager.GetTutorialWithKey("Wellcom");
		tutItem.Start();
		yield return new WaitForSecondsRealtime(0.2f);
		yield return aimSimulation;
		FireWayPreview fireWay = MakeFireWayPreview(leftTankController.ai.shootingSim);
		ControlPanel.p.Open();
		ControlPanel.p.DisableAll();
		yield return Tutorial_TryAiming(fireWay);
		UnityEngine.Object.Destroy(fireWay.gameObject);
		tutItem = TutorialManager.GetTutorialWithKey("FireToOpponent");
		tutItem.Start();
		yield return Util.FIXED_WAIT(1.5f);
		yield return Tutorial_TapToFire();
		tutItem.End();
		FireController.ForceShow = false;
		GameManager.SetCanUse(state: false);
		ControlPanel.p.Close();
		yield return Tut_WaitForAllBullets();
		// Training has no turn processing, so turns are set directly around the scripted opponent
		// action.
		turn = SessionPosition.Right;
		yield return Util.FIXED_WAIT(2f);
		yield return GetRightTank().ai.AI_DELTA_MOVE(4f);
		yield return Util.FIXED_WAIT(1f);
		yield return GetRightTank().ai.TUT_FIRE_TO_ENAMY("Free");
		yield return Tut_WaitForAllBullets();
		turn = SessionPosition.Left;
		GameManager.SetCanUse(state: true);
		FireController.P.Work(work: false);
		FireController.SetTutorialMode(isTut: false);
		ControlPanel.p.Open();
		ControlPanel.p.DisableAll();
		yield return new WaitForSeconds(1f);
		tutItem = TutorialManager.GetTutorialWithKey("MoveMove");
		tutItem.Start();
		yield return Util.FIXED_WAIT(1.5f);
		yield return Tutorial_MoveSlider();
		tutItem.End();
		aimSimulation = StartCoroutine(GetLeftTank().ai.SimulateShooting(GetRightTank().transform.position, AiSimType.DontHitToMountAndBaloon, 0f));
		ControlPanel.p.moveSlider.interactable = false;
		GameManager.SetCanUse(state: false);
		tutItem = TutorialManager.GetTutorialWithKey("SafedYourPosition");
		tutItem.Start();
		while (!tutItem.IsEnded())
		{
			yield return new WaitForFixedUpdate();
		}
		TutorialItem.TutorialPart part = uiTutorial.GetPart("SelectHeavyBullet");
		part.Play();
		while (!part.IsCompleted())
		{
			yield return new WaitForFixedUpdate();
		}
		Revolver.instance.GoToSlot(6);
		fireWay = MakeFireWayPreview(leftTankController.ai.shootingSim);
		FireController.P.Work(work: true);
		ControlPanel.p.DisableAll();
		yield return aimSimulation;
		yield return Tutorial_TryAiming(fireWay);
		UnityEngine.Object.Destroy(fireWay.gameObject);
		yield return Tutorial_TapToFire();
		FireController.ForceShow = false;
		FireController.SetTutorialMode(isTut: false);
		GameManager.SetCanUse(state: false);
		yield return Tut_WaitForAllBullets();
		tutItem = TutorialManager.GetTutorialWithKey("InGameWin");
		tutItem.Start();
		while (!tutItem.IsEnded())
		{
			yield return new WaitForFixedUpdate();
		}
		yield return new WaitForSeconds(2f);
		GameNetwork.SetOnlinePrefsBool("firstTutorial", value: true);
		Match.FinishGame(SessionPosition.Left);
	}

	/// <summary>
	/// Scripted second lesson: aiming past a balloon, a scripted opponent shot, then a guided shot
	/// at the small bank. It stores the completion flag and ends with Left as winner.
	/// </summary>
	private IEnumerator SecondTutorial()
	{
		FireController.SetProgressIntensity(0.7f);
		ShowBanks();
		turn = SessionPosition.Left;
		Vector3 balloonTargetPoint = Vector3.Lerp(GameResourceManager.P.baloon_l_l.position, GameResourceManager.P.baloon_l_r.position, 0.2f);
		Balloon balloon = UnityEngine.Object.Instantiate(ShareResource.instance.balloon_perfabs[0], Vector3.zero, Quaternion.identity).GetComponent<Balloon>();
		balloon.targetPoint = balloonTargetPoint;
		balloon.Show();
		yield return new WaitForSeconds(1f);
		Coroutine job = StartCoroutine(GetLeftTank().ai.SimulateShooting(GetRightTank().transform.position, AiSimType.DontHitToMountAndBaloon, 0f));
		TutorialManager.TutorialClass tutItem = TutorialManager.GetTutorialWithKey("BalloonText1");
		tutItem.Start();
		ControlPanel.p.Open();
		ControlPanel.p.DisableAll();
		ControlPanel.p.moveSlider.interactable = false;
		yield return job;
		FireController.Tutorial_BallonIgnore(ignore: true);
		FireWayPreview fireWay = MakeFireWayPreview(leftTankController.ai.shootingSim);
		yield return Tutorial_TryAiming(fireWay);
		tutItem.End();
		FireController.Tutorial_BallonIgnore(ignore: false);
		UnityEngine.Object.Destroy(fireWay.gameObject);
		yield return new WaitForSeconds(1f);
		TutorialItem.TutorialPart part = uiTutorial.GetPart("SelectHeavyBullet");
		part.Play();
		while (!part.IsCompleted())
		{
			yield return new WaitForFixedUpdate();
		}
		Revolver.instance.GoToSlot(6);
		yield return new WaitForSeconds(1f);
		yield return Tutorial_TapToFire();
		GameManager.SetCanUse(state: false);
		turn = SessionPosition.Right;
		ControlPanel.p.Close();
		yield return new WaitForSeconds(2f);
		yield return GetRightTank().ai.TUT_FIRE_TO_POINT("Hammer", GetLeftTank().transform.position + Vector3.right * 6f, staticRndSeed: false);
		yield return Tut_WaitForAllBullets();
		balloon.Hide();
		turn = SessionPosition.Left;
		// The aim simulation targets the small bank rather than the opponent.
		job = StartCoroutine(GetLeftTank().ai.SimulateShooting(smallBank.transform.position, AiSimType.Bank, 0f));
		tutItem = TutorialManager.GetTutorialWithKey("BankText");
		tutItem.Start();
		while (!tutItem.IsEnded())
		{
			// Yielding a plain value waits one frame.
			yield return true;
		}
		tutItem = TutorialManager.GetTutorialWithKey("BeatSmallBank");
		tutItem.Start();
		smallBank.ShowHint();
		while (!tutItem.IsEnded())
		{
			yield return true;
		}
		GameManager.SetCanUse(state: true);
		ControlPanel.p.Open();
		ControlPanel.p.DisableAll();
		GameManager.SetCanUse(state: false);
		yield return job;
		part = uiTutorial.GetPart("Revolver_SwipLeft");
		part.Play();
		while (!part.IsCompleted())
		{
			yield return new WaitForFixedUpdate();
		}
		Revolver.instance.GoToSlot(2);
		// A shorter preview time shows only the start of the curve toward the bank.
		fireWay = MakeFireWayPreview(leftTankController.ai.shootingSim, 0.45f);
		fireWay.tutTempTargetPoint = smallBank.transform.position;
		FireController.SetProgressIntensity(0.7f);
		yield return new WaitForSeconds(0.5f);
		GameManager.SetCanUse(state: true);
		ControlPanel.p.DisableAll();
		yield return new WaitForSeconds(0.4f);
		yield return Tutorial_TryAiming(fireWay, forBank: true);
		UnityEngine.Object.Destroy(fireWay.gameObject);
		smallBank.HideHint();
		GameManager.SetCanUse(state: false);
		yield return Tutorial_TapToFire();
		yield return Tut_WaitForAllBullets();
		ControlPanel.p.DisableAll();
		ControlPanel.p.Close();
		FireController.ForceShow = false;
		tutItem = TutorialManager.GetTutorialWithKey("End");
		tutItem.Start();
		while (!tutItem.IsEnded())
		{
			yield return new WaitForFixedUpdate();
		}
		GameNetwork.SetOnlinePrefsBool("secondTutorial", value: true);
		yield return new WaitForSeconds(1f);
		Match.FinishGame(SessionPosition.Left);
	}

	/// <summary>
	/// Repeats the drag prompt until the player holds the aim green. Two seconds without touching
	/// the controller end the attempt and show the prompt again.
	/// </summary>
	private IEnumerator Tutorial_TryAiming(Vector3 target, float maxOpponentGreenDisatnce = 2f, bool ignoreMount = false)
	{
		bool done = false;
		bool isFitstShow = true;
		while (!done)
		{
			TutorialManager.TutorialClass tutItem = TutorialManager.GetTutorialWithKey("DragAndFire");
			GameObject tutorialObject = tutItem.Start();
			Tutorial_drag_and_fire tutorial_drag_and_fire = tutorialObject.GetComponent<Tutorial_drag_and_fire>();
			if (tutorial_drag_and_fire)
			{
				tutorial_drag_and_fire.changeShootingCurve = isFitstShow;
			}
			if (isFitstShow)
			{
				isFitstShow = false;
			}
			yield return new WaitForSecondsRealtime(1f);
			GameManager.SetCanUse(state: true);
			while (!FireController.P.IsWorking())
			{
				yield return new WaitForEndOfFrame();
			}
			tutItem.End();
			yield return new WaitForSecondsRealtime(1f);
			FireController.ForceShow = true;
			float idleTime = 0f;
			do
			{
				if (idleTime > 2f)
				{
					break;
				}
				if (!FireController.P.IsWorking())
				{
					idleTime += Time.fixedDeltaTime;
				}
				else
				{
					idleTime = 0f;
				}
				yield return new WaitForFixedUpdate();
			}
			while (!FireController.IsGreen());
			if (idleTime <= 2f)
			{
				done = true;
			}
		}
		GameManager.SetCanUse(state: false);
	}

	/// <summary>
	/// Repeats the drag prompt until the player's aim matches the preview: speed within 0.3 and
	/// angle within 4°. For the bank, the nearest hit point must be within 0.4 of the target and
	/// the angle within 25°. Two seconds idle restarts the prompt.
	/// </summary>
	private IEnumerator Tutorial_TryAiming(FireWayPreview fireWay, bool forBank = false)
	{
		FireController.P.Work(work: true);
		bool done = false;
		bool isFitstShow = true;
		while (!done)
		{
			TutorialManager.TutorialClass tutItem = TutorialManager.GetTutorialWithKey("DragAndFire");
			GameObject tutorialObject = tutItem.Start();
			Tutorial_drag_and_fire tutorial_drag_and_fire = tutorialObject.GetComponent<Tutorial_drag_and_fire>();
			if (tutorial_drag_and_fire)
			{
				tutorial_drag_and_fire.changeShootingCurve = isFitstShow;
			}
			if (isFitstShow)
			{
				isFitstShow = false;
			}
			yield return new WaitForSecondsRealtime(1f);
			GameManager.SetCanUse(state: true);
			while (!FireController.P.IsWorking())
			{
				yield return new WaitForEndOfFrame();
			}
			tutItem.End();
			yield return new WaitForSecondsRealtime(1f);
			FireController.ForceShow = true;
			float idleTime = 0f;
			bool aimMatches = false;
			do
			{
				if (idleTime > 2f)
				{
					break;
				}
				if (!FireController.P.IsWorking())
				{
					idleTime += Time.fixedDeltaTime;
				}
				else
				{
					idleTime = 0f;
				}
				yield return new WaitForEndOfFrame();
				if (forBank)
				{
					aimMatches = Vector3.Distance(FireController.P.shooting.GetNearestHitPoint(fireWay.tutTempTargetPoint), fireWay.tutTempTargetPoint) < 0.4f && Mathf.Abs(Mathf.DeltaAngle(FireController.P.shooting.transform.eulerAngles.z, fireWay.shooting.transform.eulerAngles.z)) < 25f;
					// In a do-while, continue jumps straight to the aimMatches check.
					continue;
				}
				float speedDifference = Mathf.Abs(fireWay.shooting.speed - FireController.P.shooting.speed);
				Debug.Log(speedDifference);
				aimMatches = Mathf.Abs(fireWay.shooting.speed - FireController.P.shooting.speed) < 0.3f && Mathf.Abs(Mathf.DeltaAngle(FireController.P.shooting.transform.eulerAngles.z, fireWay.shooting.transform.eulerAngles.z)) < 4f;
			}
			while (!aimMatches);
			if (idleTime <= 2f)
			{
				done = true;
			}
		}
		GameManager.SetCanUse(state: false);
		// Forces the aim indicator green once the lesson aim is reached.
		FireController.P.forceGreen = true;
	}

	/// <summary>
	/// Enables the fire button and waits until a shot has existed long enough for ExistBullet, then
	/// turns aiming off.
	/// </summary>
	private IEnumerator Tutorial_TapToFire()
	{
		ControlPanel.p.fireBtn.interactable = true;
		TutorialItem.TutorialPart part = uiTutorial.GetPart("TapToFire");
		part.Play();
		while (!ExistBullet())
		{
			yield return new WaitForFixedUpdate();
		}
		yield return new WaitForFixedUpdate();
		FireController.P.Work(work: false);
		FireController.SetTutorialMode(isTut: false);
	}

	private IEnumerator Tut_WaitForAllBullets()
	{
		// Waits 0.2 s before polling, then until the projectile list is empty, and resets the
		// camera.
		yield return Util.FIXED_WAIT(0.2f);
		while (GetBulletCount() > 0)
		{
			yield return new WaitForFixedUpdate();
		}
		GameCamera.P.camEffectOffset = CameraEffectOffset.Normal;
	}

	/// <summary>
	/// Waits until the tank starts moving, then until it has stayed still for 0.5 s without a
	/// break.
	/// </summary>
	private IEnumerator Tutorial_MoveSlider()
	{
		TutorialManager.TutorialClass tutItem = TutorialManager.GetTutorialWithKey("MoveSlider");
		tutItem.Start();
		yield return new WaitForSeconds(1f);
		ControlPanel.p.moveSlider.interactable = true;
		GameManager.SetCanUse(state: true);
		while (!GetLeftTank().GetTank().IsMoveing())
		{
			yield return new WaitForFixedUpdate();
		}
		tutItem.End();
		float stillTime = 0f;
		while (stillTime < 0.5f)
		{
			if (GetLeftTank().GetTank().IsMoveing())
			{
				stillTime = 0f;
			}
			else
			{
				stillTime += Time.fixedDeltaTime;
			}
			yield return new WaitForFixedUpdate();
		}
	}

	private void SetNormalCamera()
	{
		GameCamera.P.camEffectOffset = CameraEffectOffset.Normal;
	}

	public void SimpleChangeTurn()
	{
		if (turn == SessionPosition.Left)
		{
			turn = SessionPosition.Right;
		}
		else
		{
			turn = SessionPosition.Left;
		}
		// In offline and training types IsOwnerTurn is always true, so every turn counts there.
		if (IsOwnerTurn())
		{
			owner_turnCounter++;
		}
		if (this.onChangeTurn != null)
		{
			this.onChangeTurn();
		}
		MissionManager.OnChangeTurn();
	}

	/// <summary>
	/// Snaps both tanks to their start positions and tells each tank whether it is active.
	/// </summary>
	public void FirstTurn()
	{
		if (leftTankController)
		{
			leftTankController.Set_XPositionForce(0f - Match.GetStartDistacne());
		}
		if (rightTankController)
		{
			rightTankController.Set_XPositionForce(Match.GetStartDistacne());
		}
		GetCurrentTank().GetTank().OnMyTurn();
		GetUnCurrentTank().GetTank().OnEndMyTurn();
	}

	/// <summary>
	/// Any turn value other than Left selects the right controller.
	/// </summary>
	public TankController GetCurrentTank()
	{
		if (turn == SessionPosition.Left)
		{
			return leftTankController;
		}
		return rightTankController;
	}

	/// <summary>
	/// Any turn value other than Right selects the right controller.
	/// </summary>
	public TankController GetUnCurrentTank()
	{
		if (turn == SessionPosition.Right)
		{
			return leftTankController;
		}
		return rightTankController;
	}

	public Tank GetOwnerTank()
	{
		if (GetLeftTank().GetTank().sessionPosition == Match.GetMyPositoin())
		{
			return GetLeftTank().GetTank();
		}
		return GetRightTank().GetTank();
	}

	public Tank GetOpponentTank()
	{
		if (GetLeftTank().GetTank().sessionPosition == Match.GetMyPositoin())
		{
			return GetRightTank().GetTank();
		}
		return GetLeftTank().GetTank();
	}

	/// <summary>
	/// Picks by the tank's sessionPosition. The fields match it as set in _StartReferer, so this
	/// normally returns leftTankController.
	/// </summary>
	public TankController GetLeftTank()
	{
		if (leftTankController.GetTank().sessionPosition == SessionPosition.Left)
		{
			return leftTankController;
		}
		return rightTankController;
	}

	/// <summary>
	/// Picks by field, not by the tank's sessionPosition.
	/// </summary>
	public TankController GetTankByPosition(SessionPosition pos)
	{
		if (pos == SessionPosition.Left)
		{
			return leftTankController;
		}
		return rightTankController;
	}

	public TankController GetRightTank()
	{
		if (rightTankController.GetTank().sessionPosition == SessionPosition.Right)
		{
			return rightTankController;
		}
		return leftTankController;
	}

	public void AddBullet(BulletBase bullet)
	{
		bullets.Add(bullet);
	}

	public void AddPickupItme(PickupItems item)
	{
		pickupItems.Add(item);
	}

	public PickupItems GetPickupItemWithId(int id)
	{
		// Returns the first item with that id, or null when none matches.
		return pickupItems.Find((PickupItems i) => i.id == id);
	}

	public void RegisterGCoin(GCoin coin)
	{
		gCoins.Add(coin);
	}

	public void UnRegisterGCoin(GCoin coin)
	{
		gCoins.Remove(coin);
	}

	public void RemoveBullet(BulletBase bullet)
	{
		bullets.Remove(bullet);
	}

	public float GetMaxYBullets()
	{
		// With no projectiles this returns the -100000 starting value.
		float maxY = -100000f;
		foreach (BulletBase bullet in bullets)
		{
			float y = bullet.GetPosition().y;
			if (y > maxY)
			{
				maxY = y;
			}
		}
		return maxY;
	}

	public float GetNearstDistancePointWithAllBullets(Vector3 pos)
	{
		// With no projectiles this returns the 100000 starting value.
		float nearestDistance = 100000f;
		foreach (BulletBase bullet in bullets)
		{
			float distance = Vector3.Distance(pos, bullet.GetPosition());
			if (nearestDistance > distance)
			{
				nearestDistance = distance;
			}
		}
		return nearestDistance;
	}

	public int GetBulletsCount()
	{
		return bullets.Count;
	}

	/// <summary>
	/// Online match types compare the turn with the local position. Local types always count as the
	/// owner's turn, and any other type never does.
	/// </summary>
	public bool IsOwnerTurn()
	{
		switch (Match.GetMatchType())
		{
		case MatchType.NormalOnline:
		case MatchType.Leauge:
		case MatchType.Challange:
		case MatchType.RequestMatch:
			return turn == Match.GetMyPositoin();
		case MatchType.Offline:
		case MatchType.EditorTest:
		case MatchType.Training:
			return true;
		default:
			return false;
		}
	}

	public static int GetLeftTurn()
	{
		return Match.GetTurns() - P.turnCounter;
	}
}
