/*
 * Represents one challenge entry in the menu. `Start` ties the child cells to this challenge and
 * marks it current if its id matches the stored "CurrentChallenge_ID". `Update` refreshes the
 * countdown label from the online timer named after the challenge. `SetChallenge`, reached from a
 * cell through SendMessageUpwards, checks coins, sets the online game mode, and starts the match.
 * It also creates the timer only once, opens the Upgrade menu, and stores this challenge as
 * current. The stored id, the lose-hours counter and the static `currentChallenge` are shared
 * across all instances.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public class ChallengeManager : MonoBehaviour
{
	public Text timerLable;

	public Challenge challengeInfo;

	public List<ChallengeCell> cells;

	private MainMenu mainMenu;

	private ChallengeInfoPanel challengeInfoPanel;

	private static ChallengeManager currentChallenge;

	/// <summary>
	/// Kept in online prefs rather than in this object, so every instance reads and writes the same
	/// value.
	/// </summary>
	private static int loseHourse
	{
		get
		{
			return GameNetwork.GetOnlinePrefsInteger("Challenge_LoseHourse");
		}
		set
		{
			GameNetwork.SetOnlinePrefsInteger("Challenge_LoseHourse", value);
		}
	}

	private void Start()
	{
		mainMenu = MainMenu.p;
		// The label shows the full duration until `ChekTimer` finds a running online timer.
		timerLable.text = challengeInfo.time.ToString();
		cells.AddRange(GetComponentsInChildren<ChallengeCell>());
		cells.OrderBy((ChallengeCell x) => x.id);
		cells.ForEach(delegate(ChallengeCell x)
		{
			// Each cell needs its master challenge before it is clicked.
			x.data.masterChallenge = challengeInfo;
		});
		if (GameNetwork.GetOnlinePrefsInteger("CurrentChallenge_ID") == challengeInfo.id)
		{
			currentChallenge = this;
		}
		OnlineTimer onlineTimer = GameNetwork.GetOnlineTimer(challengeInfo.name);
	}

	private void Update()
	{
		ChekTimer();
	}

	public void SetChallenge(ChallengeCellData cellData)
	{
		// With too few coins, a self-hiding message appears and no state changes.
		if (GameNetwork.GetOnlineCoins(true) < challengeInfo.coin)
		{
			MessageBox.p.Show_AutoHide("Not enough coins!");
			return;
		}
		GameStaticData.data.gameMode = GameMode.OnllineTowPlayer;
		GameStaticData.data.onlineMode = GameOnlineMode.Challenge;
		TankData myTankData = TankManager.instance.GetMyTankData();
		Match.MatchChallenge(cellData, myTankData);
		// A running timer is left untouched, so re-entering a challenge keeps its countdown.
		// `loseHourse` resets only when a new timer starts.
		if (!GameNetwork.HasOnlineTimer(challengeInfo.name))
		{
			GameNetwork.AddOrUpdateOnlineTimer(challengeInfo.name, challengeInfo.time.TotalSecondes());
			loseHourse = 0;
		}
		mainMenu.OpenMenu(mainMenu.GetMenu("Upgrade"));
		// The id is stored only after the match has been started.
		GameNetwork.SetOnlinePrefsInteger("CurrentChallenge_ID", challengeInfo.id);
		currentChallenge = this;
	}

	public void ChekTimer()
	{
		if (GameNetwork.HasOnlineTimer(challengeInfo.name))
		{
			OnlineTimer onlineTimer = GameNetwork.GetOnlineTimer(challengeInfo.name);
			CustomTime customTime = onlineTimer.RemainTime();
			if (timerLable != null)
			{
				timerLable.text = customTime.ToString();
			}
		}
	}

	public bool IsDone()
	{
		return true;
	}

	public void ShowInfo()
	{
		Debug.Log("Show Info");
		// The count of visible cells becomes the conquest number; for example, 3 shown cells out
		// of 5 displays "3".
		int count = cells.FindAll((ChallengeCell x) => x.data.show).Count;
		ChallengeInfoPanel.p.ShowInfo(challengeInfo, count);
	}
}
