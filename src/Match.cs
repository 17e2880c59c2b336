/*
 * Holds the one current match in a lazily created static instance that every static method reads
 * and writes. Setup methods (MakeOffline, MakeDevMode, MakeBotTesting, MakeTraining,
 * MatchChallenge and the MatchLeague overloads) fill in players, league, distance and first turn.
 * For online play, OnMatched then stores the server's session id and seats the local player left
 * or right. Outgoing frames go through SendFrame, which stamps the session id and sends nothing
 * while no id is set. Incoming frames reach OnReceivedAction, which drops other sessions' frames
 * and holds gameplay frames until a GameReferee exists; RizeNetworkBuffer replays them.
 * FinishGame, Leave and EndMatch close the match, and Leave and EndMatch clear the id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

[Serializable]
public class Match
{
	/// <summary>
	/// The local player's seat. OnMatched sets it from "mySessionPosition", and the getters use it
	/// to tell the local player from the opponent; MakeDevMode and MakeBotTesting leave it
	/// unchanged.
	/// </summary>
	public SessionPosition myOnlineSessionPosition;
	public string sceneName;
	/// <summary>
	/// Set through SetWinnerCoins. GetWinnerCoins never reports less than GetMatchCoins, whatever
	/// is stored here.
	/// </summary>
	public int winnerCoins;
	/// <summary>
	/// Built by MatchChallenge or a MatchLeague overload before matching. OnMatched then fills in
	/// its region, cups and defence level and seats it on one side.
	/// </summary>
	public MatchPlayer myPlayer;
	/// <summary>
	/// Backing field for instance. It is created on first access, so all static calls share one
	/// Match object.
	/// </summary>
	static Match __instanceTemp;
	private RequestMatchData requestMatchData;
	private ChallengeCellData challengeCellData;
	/// <summary>
	/// Set by Leave and EndMatch, cleared by the Make* setup methods and read through IsEnded.
	/// </summary>
	private bool matchIsEnded;
	/// <summary>
	/// Stamped as "packetNumber" on each SendAction frame. Nothing in this class resets it, so
	/// numbering keeps rising across matches.
	/// </summary>
	private int actionNumber;
	public SessionPosition firstTurnPosition;
	public GameOnlineMode onlineMode;
	public MatchType type = MatchType.EditorTest;
	public SessionPosition firstTurn = SessionPosition.Left;
	public SessionPosition winnerPosition = SessionPosition.None;
	public OnlineLeague league = new OnlineLeague();
	/// <summary>
	/// Overwritten by each setup method, and by the server's value in OnMatched and OnReMatch.
	/// </summary>
	public float startDistance = 12;
	public SInt matchRound = new SInt();
	/// <summary>
	/// Gameplay frames that arrived while no GameReferee existed, held until RizeNetworkBuffer
	/// replays them.
	/// </summary>
	private List<DataFrame> bufferPacketList = new List<DataFrame>();
	public int cupRound = 1;
	public GameMode gameMode = GameMode.OfflineTowPlayer;

	// ******** Configure ************
	public Match()
	{
		// Defaults for offline play. OnMatched replaces turns, fastTurns and both times with
		// server values; nothing here changes turnLimit, so it stays true.
		turnLimit = true;
		turns = 12;
		fastTurns = 6;
		turnTime = 25;
		fastTurnTime = 17;
	}
	/// <summary>
	/// Server session id. While it is empty, SendFrame sends nothing and OnReceivedAction ignores
	/// every packet.
	/// </summary>
	public string id {get; private set;}
	public MatchPlayer leftPlayer {get; private set;}
	public MatchPlayer rightPlayer {get; private set;}
	public bool isExistBank {get; private set;}
	/// <summary>
	/// Seed from the server's "rndSeed". GetMatchRndSeed returns it for every match type except
	/// EditorTest and Training.
	/// </summary>
	public int endSeed {get; private set;}
	public bool turnLimit {get; private set;}
	public int turns {get; private set;}
	public int fastTurns {get; private set;}
	public float turnTime {get; private set;}
	public float fastTurnTime {get; private set;}
	// *****************
	static Match instance
	{ 
		get
		{
			if (__instanceTemp == null)
			{
				__instanceTemp = new Match();
			}
			return __instanceTemp;
		}

	}
	
	public static void SetLeague(OnlineLeague league){
		instance.league = league;
	}
	/// <summary>
	/// Sets up a two-human match on one device, with both players taken from the offline settings.
	/// The left seat is the local one and moves first.
	/// </summary>
	public static void MakeOffline()
	{
		instance.matchIsEnded = false;
		instance.type = MatchType.Offline;
		instance.leftPlayer  = new MatchPlayer(ShareResource.instance.offlineGameModeSetting.tank1, new Avatar(101), ShareResource.instance.offlineGameModeSetting.name1, "UK",0, 1);
		instance.rightPlayer = new MatchPlayer(ShareResource.instance.offlineGameModeSetting.tank2, new Avatar(102), ShareResource.instance.offlineGameModeSetting.name2, "UK",0, 1);
		instance.leftPlayer.isBot = false;
		instance.isExistBank = true;
		instance.rightPlayer.isBot = false;
		instance.league = new OnlineLeague(1000);
		instance.league.name = "OfflineLeague";
		// The float upper bound selects the float overload of Random.Range, so the distance can be
		// any value from 20 to 30, not only whole numbers.
		instance.startDistance = UnityEngine.Random.Range(20, 30f);
		instance.myOnlineSessionPosition = SessionPosition.Left;
		instance.myPlayer = instance.leftPlayer;
		instance.firstTurn = SessionPosition.Left;
		Inventory.SetOfflineDefault();
	}
	/// <summary>
	/// Like MakeOffline, but with a fixed distance of 12, a default league, dev inventory and a
	/// random first turn. It does not set myOnlineSessionPosition, so the previous seat is kept.
	/// </summary>
	public static void MakeDevMode() {
		instance.matchIsEnded = false;
		instance.type = MatchType.Offline;
		instance.leftPlayer  = new MatchPlayer(ShareResource.instance.offlineGameModeSetting.tank1,  new Avatar(101), ShareResource.instance.offlineGameModeSetting.name1,"Dev1", 0, 1);
		instance.rightPlayer = new MatchPlayer(ShareResource.instance.offlineGameModeSetting.tank2,  new Avatar(102), ShareResource.instance.offlineGameModeSetting.name2, "Dev2", 0, 1);
		instance.leftPlayer.isBot  = false;
		instance.rightPlayer.isBot = false;
		instance.league = new OnlineLeague();
		instance.league.name = "OfflineLeague";
		instance.startDistance = 12f;
		instance.myPlayer = instance.leftPlayer;
		// The int overload returns 0..99, so 51..99 (49 values) give Left and 0..50 (51 values)
		// give Right.
		instance.firstTurn = UnityEngine.Random.Range(0, 100) > 50 ? SessionPosition.Left : SessionPosition.Right;
		Inventory.SetDevDefault();
	}
	/// <summary>
	/// The left player is flagged as a bot, yet it is still assigned as myPlayer. The right side
	/// always moves first.
	/// </summary>
	public static void MakeBotTesting() {
		instance.matchIsEnded = false;
		instance.type = MatchType.Offline;
		instance.leftPlayer  = new MatchPlayer(ShareResource.instance.offlineGameModeSetting.tank1, new Avatar(101), ShareResource.instance.offlineGameModeSetting.name1,  "UK", 0, 1);
		instance.rightPlayer = new MatchPlayer(ShareResource.instance.offlineGameModeSetting.tank2,   new Avatar(102), ShareResource.instance.offlineGameModeSetting.name2, "UK", 0, 1);
		instance.leftPlayer.isBot  = true;
		instance.rightPlayer.isBot = false;
		instance.league = new OnlineLeague(1000);
		instance.league.name = "OfflineLeague";
		instance.startDistance = UnityEngine.Random.Range(20, 30f);
		instance.myPlayer = instance.leftPlayer;
		instance.firstTurn = SessionPosition.Right;
		Inventory.SetDevDefault();
	}
	/// <summary>
	/// Fixed training setup: distance 20, a fixed scene, the left seat moving first, and seed 100
	/// from GetMatchRndSeed. The league is not touched, so it keeps its earlier value.
	/// </summary>
	public static void MakeTraining()
	{
		instance.matchIsEnded = false;
		instance.type = MatchType.Training;
		instance.leftPlayer  = new MatchPlayer(new TankData(0,0,0),new Avatar(100), "You",GameNetwork.GetCountryCode(),0, GameNetwork.GetLevel());
		instance.rightPlayer = new MatchPlayer(new TankData(4,6,0),new Avatar(100), "Trainer", "0", 1, 1);
		instance.rightPlayer.isBot = false;
		instance.startDistance = 20;
		instance.myOnlineSessionPosition = SessionPosition.Left;
		instance.myPlayer = instance.leftPlayer;
		instance.firstTurn = SessionPosition.Left;
		instance.sceneName = "level_OldDesert";
	}

	/// <summary>
	/// Asks the server for an opponent. The packet goes straight to GameNetwork as "ACTION", so it
	/// carries no sessionId and no MATCH_ACTION type. myPlayer must already be set by
	/// MatchChallenge or a MatchLeague overload.
	/// </summary>
	public static void FindMatch() {
		var packet = new DataFrame();
		packet.packetType = "ACTION";
		// Only RequestMatch sends tank data alone. Every other type, Challange included, is sent
		// as a League match with the league name.
		if(instance.type == MatchType.RequestMatch){
			packet.body = "MAKE_REQUESTED_MATCH";
			packet.SetValue("tankData", instance.myPlayer.tankData.ToJson().ToString());
		}else{
			packet.body = "MATCH";
			packet.SetValue("matchType", "League");
			packet.SetValue("leagueName", instance.league.name);
			packet.SetValue("tankData", instance.myPlayer.tankData.ToJson().ToString());
		}
		GameNetwork.SendFrame( packet );
	}

	public static void ReMatch() {
		var packet = new DataFrame();
		packet.body = "RE_MATCH";
		SendFrame(packet);
	}
	public static void SendChatMessage(string id) {
		var chatMessage = ShareResource.IdToChatMessage(id);
		if(chatMessage !=null){
			var packet = new DataFrame();
			packet.other = id;
			// SendAction sends the frame as a MATCH_ACTION, so the chat packet goes out once,
			// like every other match action.
			SendAction("CHAT_MESSAGE", packet);
			AnalyticsManager.DesignEvent(AnalyticsManager.Event.Action, AnalyticsManager.Event.SendChat, id.ToString());
			if(GameReferee.P !=null){
				TankController otherTank = GameReferee.P.GetRightTank();
				if(otherTank.ai.isBot){
					otherTank.ai.OnReceivedMessage (id);
				}
				otherTank = GameReferee.P.GetLeftTank();
				if(otherTank.ai.isBot){
					otherTank.ai.OnReceivedMessage (id);
				}
			}
		}
	}
	/// <summary>
	/// The counter is increased before it is stamped, so the first action of a fresh instance
	/// carries packetNumber 1.
	/// </summary>
	public static void SendAction(string type , DataFrame payload) {
		instance.actionNumber +=1;
		payload.body = type;
		payload.SetValue("packetNumber", instance.actionNumber);
		SendFrame(payload);
	}
	public static float GetStartDistacne() {
		return instance.startDistance;
	}
	/// <summary>
	/// EditorTest seeds a new System.Random from a fresh object's hash wrapped into 0..1000 by
	/// Mathf.Repeat, so its seed varies from call to call. Training always gives 100, so every
	/// training run plays the same way.
	/// </summary>
	public static int GetMatchRndSeed() {
		switch (instance.type) {
		case MatchType.EditorTest: return new System.Random((int)Mathf.Repeat(new object().GetHashCode(),1000 )).Next(0,1000);
		case MatchType.Training: return 100;
		default: return instance.endSeed;
		}
	}
	public static void RizeNetworkBuffer(){
		// Copying and clearing before the replay lets a packet that is buffered again (no
		// GameReferee yet) land in the emptied list rather than the one being enumerated.
		var clonedList = instance.bufferPacketList.ToList();
		instance.bufferPacketList.Clear();
		foreach(var packet in clonedList){
			OnReceivedAction(packet);
		}
	}
	public static void OnReceivedAction(DataFrame packet) {
		// Ignores packets whose sessionId differs from ours, and every packet once Clear has
		// emptied the id.
		if(!packet.GetString("sessionId").Equals(instance.id) || instance.id == string.Empty)
			return;
		// These session-level messages are handled even outside gameplay. Any other body is
		// buffered while no GameReferee exists.
		if(packet.body == "RE_MATCHED" || packet.body == "REMATCH_REQUEST" ||
		   packet.body == "VOICE" || packet.body == "CHAT_MESSAGE" ||
		   packet.body == "SPEAKING" || packet.body == "LEAVE_OPPONENT")
		{ //Pass 
		}else if(GameReferee.P == null){
			instance.bufferPacketList.Add (packet);
			return;
		}

		switch(packet.body){
			case "GAME_TURN_DATA":		{ if(GameReferee.P)GameReferee.P.OnReceivedGameTurnData (packet); break;}
			case "CHAT_MESSAGE": 		OnReceviedChatMessage(packet.other); break;
			// Runs as a coroutine on GameNetwork because OnLeaveOpponent waits two seconds before
			// finishing.
			case "LEAVE_OPPONENT":		GameNetwork.instance.StartCoroutine( OnLeaveOpponent() ) ; break;
			case "RE_MATCHED":			OnReMatch(packet); break;
			case "REMATCH_REQUEST": 	OnReMatchRequest(); break;
			case "STARTED_MATCH": 		OnStartedMatch( packet); break;
			case "OPPONENT_LOW_CONNECTION": 	OnOpponentLowConnection(); break;
			case "VOICE":	if(WalkieTalkie.P!=null){WalkieTalkie.P.Net_OnReceived(packet);} break;
			case "SPEAKING":if(ControlPanel.p!=null) ControlPanel.p.OnTalkingRadio(); break;
			case "SYNC_TANK_POS": {
				// Any fromTank value other than "Left" is treated as Right; the same mapping is
				// used for tube sync and gun selection.
				OnSyncTankPos((packet.GetString("fromTank")=="Left" ? SessionPosition.Left : SessionPosition.Right), packet.GetFloat("xPos"));	break;
			}
			case "SYNC_TANK_TUBE": {
				OnSyncTankTube(
					(packet.GetString("fromTank")=="Left" ? SessionPosition.Left : SessionPosition.Right)
					,packet.GetFloat("angle"),
					packet.GetFloat("power"),
					packet.GetFloat("time")
				);	break;
			}
			case "SELECT_GUN":{
				OnSelectGun((packet.GetString("sessionPosition")=="Left" ? SessionPosition.Left : SessionPosition.Right),packet.GetString("gunName"));		break;
			}
		}
	}
	public static void OnStartedMatch(DataFrame packet) {}
	/// <summary>
	/// Applies the server's new start distance and first turn, then lets the Result screen, if
	/// open, start the rematch.
	/// </summary>
	public static void OnReMatch(DataFrame netPacket) {
		instance.startDistance = netPacket.GetFloat("startDistance");
		instance.firstTurn = netPacket.GetString("firstTurn").Equals("Right") ? SessionPosition.Right : SessionPosition.Left;
		if(Result.p !=null){
			Result.p.ReMatch();
		}
	}
	public static void OnReMatchRequest() {
		if(Result.p !=null)
			Result.p.OnRematchRequest();
	}
	/// <summary>
	/// Needs myPlayer already built, since it changes that object in place instead of making a new
	/// one. A bot opponent always gets upgrade 2 and either the default theme or a random theme
	/// from its prefab.
	/// </summary>
	public static void OnMatched(DataFrame netPacket) {
		instance.id = netPacket.GetString("sessionId");
		instance.turns = netPacket.GetInt("match.turns");
		instance.fastTurns = netPacket.GetInt("match.fastTurns");
		instance.turnTime = netPacket.GetFloat("match.turnTime");
		instance.fastTurnTime = netPacket.GetFloat("match.fastTurnTime");
		var isBot  = netPacket.GetBoolean("isBot");
		var  nickName = netPacket.GetString("opponent_nickName");
		TankData oppTank  = new TankData(netPacket.GetString("opponent_tank"));
		if(isBot){  
			oppTank.upgrade = 2;
			// Range(0,100) yields 0..99, so 70 of the 100 outcomes keep theme 0.
			if(UnityEngine.Random.Range(0,100)<70){
				oppTank.theme = 0; 
			}else{
				GameObject tankPrefab = TankManager.GetTankPrefabById(oppTank.id);
				List<TankTheme> themesList = tankPrefab.GetComponent<TankProperties>().themes;
				oppTank.theme = themesList[UnityEngine.Random.Range(0,themesList.Count)].id;
			}
			AnalyticsManager.DesignEvent(AnalyticsManager.Event.Action, AnalyticsManager.Event.BotMatch);
		}else{
			AnalyticsManager.DesignEvent(AnalyticsManager.Event.Action, AnalyticsManager.Event.HumanMatch);
		}
		// int.Parse throws if "opponent_avatar" is not a plain integer string, which stops the
		// rest of the setup.
		var oppAvatar = new Avatar(int.Parse(netPacket.GetString("opponent_avatar")));
		var level = netPacket.GetInt("opponent_level");
		long oppid = netPacket.GetLong("opponent_id");
		var region = netPacket.GetString("opponent_region");
		var cup = netPacket.GetInt("opponent_cup");
		var oppDefenceLevel = netPacket.GetInt("opponent_defenceLevel");
		var ownerDefenceLevel = netPacket.GetInt("owner_defenceLevel");
		instance.sceneName = netPacket.GetString("levelName");
		instance.endSeed = netPacket.GetInt("rndSeed");
		Debug.Log("Seed = " + instance.endSeed );
		instance.startDistance = netPacket.GetFloat("startDistance");
		instance.firstTurn = netPacket.GetString("firstTurn").Equals("Right") ? SessionPosition.Right : SessionPosition.Left;
		instance.myOnlineSessionPosition = netPacket.GetString("mySessionPosition").Equals("Left") ? SessionPosition.Left : SessionPosition.Right;
		instance.isExistBank = netPacket.GetBoolean ("existBank");
		var opponentPlayer = new MatchPlayer(oppTank, oppAvatar, nickName, region , oppid, level, cup, oppDefenceLevel);
		opponentPlayer.level = level;
		opponentPlayer.isBot = isBot;
		instance.myPlayer.isBot = false;
		instance.myPlayer.regionCode = GameNetwork.GetCountryCode();
		instance.myPlayer.cup = GameNetwork.GetCups();
		instance.myPlayer.defenceLevel = ownerDefenceLevel;
		// The local player takes the seat the server assigned, and the opponent fills the other
		// one.
		if(instance.myOnlineSessionPosition == SessionPosition.Left){
			instance.leftPlayer = instance.myPlayer;
			instance.rightPlayer = opponentPlayer;
		}else{
			instance.rightPlayer =  instance.myPlayer;
			instance.leftPlayer = opponentPlayer;
		}
		MathThePlayerLevel.P.OnMatched();
	}
	public static void OnReceviedChatMessage(string messageId) {
		if(ChatUI.instance !=null)
			ChatUI.instance.OnReciveSessionMessage(messageId);
	}
	private static void OnOpponentLowConnection() {
		var msg  = new NotificationMessage(string.Empty, "Opponent connection is weak. Please wait...!", NotificationMessage.MessageType.Normal, null);
		MessageBox.Show_Notification (msg, 4f, null, null, NotifioactionTheme.Theme_2);
	}
	/// <summary>
	/// Remote position updates are applied only to the tank whose turn it is not. The tank
	/// currently playing is left alone.
	/// </summary>
	private static void OnSyncTankPos(SessionPosition fromTank, float timePos) {
		if(GameReferee.P !=null){
			Tank tank = GameReferee.P.GetTankByPosition(fromTank).GetTank();
			if(GameReferee.P.GetCurrentTank() != tank){
				if(fromTank == SessionPosition.Left)
					GameReferee.P.GetLeftTank().NET_SetxTimePos(timePos);
				if(fromTank == SessionPosition.Right)
					GameReferee.P.GetRightTank().NET_SetxTimePos(timePos);
			}
		}
	}

	/// <summary>
	/// Angle and power are applied at the sender's timestamp, and only to the tank that is not
	/// currently playing.
	/// </summary>
	private static void OnSyncTankTube(SessionPosition fromTank, float angle, float power, float atTime) {
		if(GameReferee.P !=null){
			Tank tank = GameReferee.P.GetTankByPosition(fromTank).GetTank();
			if(GameReferee.P.GetCurrentTank() != tank){
				if(fromTank == SessionPosition.Left){
					GameReferee.P.GetLeftTank().SetTubeAngle(angle, atTime, false);
					GameReferee.P.GetLeftTank().GetTank().SetPower(power, atTime);
				}
				if(fromTank == SessionPosition.Right){
					GameReferee.P.GetRightTank().SetTubeAngle(angle, atTime, false);
					GameReferee.P.GetRightTank().GetTank().SetPower(power, atTime);
				}
			}
		}
	}
	private static void OnSelectGun(SessionPosition sessionPosition, string gunName) {
		if(GameReferee.P != null){
			if(sessionPosition == SessionPosition.Left)
				GameReferee.P.GetLeftTank().NET_SetGun(gunName);
			if(sessionPosition == SessionPosition.Right)
				GameReferee.P.GetRightTank().NET_SetGun(gunName);
		}
	}
	public static void ReadyToPlay() {
		var packet = new DataFrame();
		packet.body = "READY_TO_PLAY";
		SendFrame(packet);
	}
	/// <summary>
	/// Training sends nothing to the server, but the local result is always applied through
	/// OnFinishGame.
	/// </summary>
	public static void FinishGame(SessionPosition winner) {
		if(GetMatchType() != MatchType.Training){
			var packet = new DataFrame();
			packet.body = "MATCH_GAME_FINISH";
			packet.SetValue("winnerPosition", winner.ToString());
			SendFrame(packet);
		}
		OnFinishGame(winner);
	}
	/// <summary>
	/// Any winner other than Left, None included, is counted as a right-side win. Offline matches
	/// show a box whose Rematch reloads the active scene; other types load the Result scene.
	/// </summary>
	public static void OnFinishGame(SessionPosition winner) {
		instance.winnerPosition = winner;
		MatchPlayer winnerPlayer;
		if(winner == SessionPosition.Left){
			instance.leftPlayer.winnCount.value++;
			winnerPlayer = GetLeftPlayer();
		}else{
			instance.rightPlayer.winnCount.value++;
			winnerPlayer = GetRightPlayer();
		}

		if(GetMatchType() == MatchType.Offline) {
			MessageBox.p.Show_CustomButton_Icon(ShareResource.GetSticker("win"), "Match End", string.Format("Winner: {0} ", winnerPlayer.playerName), "Rematch", "Menu",
			() => {
				LevelManager.LoadScene(SceneManager.GetActiveScene().name);
			},
			() => {
  				LevelManager.LoadScene("AutoLogin");
			});
		}else {
			GameManager.P.LoadLevelFade("Result");
		}
	}
	/// <summary>
	/// Differs from GetOpponentPlayer only when the seat is None: then this returns the right
	/// player, while GetOpponentPlayer returns the left one.
	/// </summary>
	public static MatchPlayer GetTargetPlayer() {
		if(instance.myOnlineSessionPosition == SessionPosition.Right)
			return instance.leftPlayer;
		else
			return instance.rightPlayer;
	}
	/// <summary>
	/// Offline picks by seat because myPlayer there is always the left player. Other types return
	/// myPlayer directly.
	/// </summary>
	public static MatchPlayer GetMyPlayer() {
		if(instance.type == MatchType.Offline )
		{
			if (instance.myOnlineSessionPosition == SessionPosition.Left)
				return instance.leftPlayer;
			else
				return instance.rightPlayer;
		}
		return instance.myPlayer;
	}
	public static MatchPlayer GetOpponentPlayer() {
		if(instance.myOnlineSessionPosition == SessionPosition.Left)
			return instance.rightPlayer;
		else
			return instance.leftPlayer;
	}
	public static SessionPosition GetFirstTurn() {
		return instance.firstTurn;
	}
	public static SessionPosition GetMyPositoin() {
		return instance.myOnlineSessionPosition;
	}
	public static MatchPlayer GetLeftPlayer() {
		return instance.leftPlayer;
	}
	public static MatchPlayer GetRightPlayer() {
		return instance.rightPlayer;
	}
	public static SessionPosition GetWinnerPosition() {
		return instance.winnerPosition;
	}
	public static string GetSceneName() {
		return instance.sceneName;
	}
	/// <summary>
	/// Returns null while the winner is still None, for example before any finish.
	/// </summary>
	public static MatchPlayer GetWinnerPlayer() {
		if(GetWinnerPosition() == SessionPosition.Left)
			return instance.leftPlayer;
		else if(GetWinnerPosition() == SessionPosition.Right)
			return instance.rightPlayer;
		else
			return null;
	}
	/// <summary>
	/// Mirror of GetWinnerPlayer, and also null while the winner is None.
	/// </summary>
	public static MatchPlayer GetLoserPlayer() {
		if(GetWinnerPosition() == SessionPosition.Right)
			return instance.leftPlayer;
		else if(GetWinnerPosition() == SessionPosition.Left)
			return instance.rightPlayer;
		else
			return null;
	}


	
	public static void SetWinnerCoins(int coins) {
		instance.winnerCoins = coins;
	}
	/// <summary>
	/// For example, with a league coin of 50 the match coins are 100. Stored winner coins of 130
	/// give 30 extra, and 80 gives 0, because GetWinnerCoins lifts 80 to 100.
	/// </summary>
	public static int GetWinnerExtraCoins() {
		return Mathf.Max(GetWinnerCoins() - GetMatchCoins(),0);
	}
	public static int GetWinnerCoins() {
		if(instance.winnerCoins < GetMatchCoins())
			return GetMatchCoins();
		return instance.winnerCoins;
	}
	public static int GetMatchRound() {
		return instance.matchRound.value;
	}
	public static bool IsMyWinner() {
		if(instance.winnerPosition == Match.GetMyPositoin())
			return true;
		return false;
	}
	public static bool IsExistBank() {
		return instance.isExistBank;
	}
	public static bool TurnLimit() {
		return instance.turnLimit;
	}
	public static float GetTurnTime() {
		return instance.turnTime;
	}
	public static float GetFastTurnTime() {
		return instance.fastTurnTime;
	}
	public static int GetTurns() {
		return instance.turns;
	}
	public static int GetFastTurn() {
		return instance.fastTurns;
	}

	/// <summary>
	/// Stores the challenge and its league and builds myPlayer, then publishes this instance in
	/// GameStaticData; this must run before FindMatch.
	/// </summary>
	public static void MatchChallenge(ChallengeCellData challengeCell, TankData tankData) {
		instance.type = MatchType.Challange;
		instance.league = GameNetwork.instance.FindOnlineLeague( challengeCell.legauename.ToString());
		instance.myPlayer = new MatchPlayer(tankData, GameNetwork.instance.GetAvatar(), GameNetwork.instance.GetNickname(), GameNetwork.GetCountryCode(), GameNetwork.instance.id, GameNetwork.GetLevel());
		instance.challengeCellData = challengeCell;
		GameStaticData.data.match = instance;
	}

	public static void MatchLeague(OnlineLeague _league, TankData tankData) {
		instance.type = MatchType.Leauge;
		instance.league = _league;
		instance.myPlayer = new MatchPlayer(tankData, GameNetwork.instance.GetAvatar(), GameNetwork.instance.GetNickname(), GameNetwork.GetCountryCode(),GameNetwork.instance.id, GameNetwork.GetLevel());
		GameStaticData.data.match = instance;
	}

	/// <summary>
	/// Marks the match as a request match, which makes FindMatch send MAKE_REQUESTED_MATCH with
	/// only the tank data.
	/// </summary>
	public static void MatchLeague(RequestMatchData requestData, TankData tankData) {
		instance.type = MatchType.RequestMatch;
		Match.SetLeague(requestData.GetLeague());
		instance.myPlayer = new MatchPlayer(tankData, GameNetwork.instance.GetAvatar(), GameNetwork.instance.GetNickname(), GameNetwork.GetCountryCode(),GameNetwork.instance.id, GameNetwork.GetLevel());
		instance.requestMatchData = requestData;
		GameStaticData.data.match = instance;
	}
	
	/// <summary>
	/// Goes through GetMyPlayer, so offline it changes the player in the local seat rather than
	/// myPlayer.
	/// </summary>
	public static void SetMyTank(TankData tankData) {
		GetMyPlayer().tankData = tankData;
	}
	public static RequestMatchData GetRequestMatchData() {
		return instance.requestMatchData;
	}
	/// <summary>
	/// Unlike SendChatMessage, this does not check GameReferee.P, so it must only be called during
	/// gameplay.
	/// </summary>
	public static void SendVoice(string file, int sampleRate) {
		var packet = new DataFrame();
		packet.body = "VOICE";
		packet.SetValue("fileName", file);
		packet.SetValue("sampleRate", sampleRate);
		SendFrame(packet);
		AnalyticsManager.DesignEvent(AnalyticsManager.Event.Action, AnalyticsManager.Event.SendVoice);
		GameReferee.P.GetCurrentTank().ai.OnSendVoice();
		GameReferee.P.GetUnCurrentTank().ai.OnSendVoice();
	}
	public static void Speaking() {
		var packet = new DataFrame();
		packet.body = "SPEAKING";
		SendFrame(packet);
	}
	/// <summary>
	/// The match pot is twice the league coin, e.g. 2 × 50 = 100.
	/// </summary>
	public static int GetMatchCoins() {
		return GetLeague().GetCoin() * 2;
	}
	public static int GetLeagueCoins() {
		return GetLeague().GetCoin();
	}
	public static OnlineLeague GetLeague() {
		return instance.league;
	}
	public static MatchType GetMatchType() {
		return instance.type;
	}
	
	public static ChallengeCellData GetChallengeCellData() {
		return instance.challengeCellData;
	}
	/// <summary>
	/// Only MatchChallenge sets challengeCellData, so other match types must not call this.
	/// </summary>
	public static Challenge GetChallenge() {
		return instance.challengeCellData.masterChallenge;
	}
	
	/// <summary>
	/// Needs both players to exist. It zeroes the win counts and starts again at round 1.
	/// </summary>
	public static void Reset() {
		instance.leftPlayer.winnCount.value = 0;
		instance.rightPlayer.winnCount.value = 0;
		instance.matchRound.value = 1;
	}

	public static bool OpponentExistInMatch() {
		return GetOpponentPlayer().IsInMatch ();
	}

	/// <summary>
	/// Emptying the id makes SendFrame and OnReceivedAction inactive. Players, league and round are
	/// not touched.
	/// </summary>
	public static void Clear() {
		instance.id = string.Empty;
		instance.type = MatchType.None;
		instance.requestMatchData = null;
	}
	/// <summary>
	/// MATCH_LEAVE is sent before Clear, because Clear empties the id that SendFrame needs.
	/// </summary>
	public static void Leave() {
		instance.matchIsEnded = true;
		var packet = new DataFrame();
		packet.body = "MATCH_LEAVE";
		SendFrame(packet);
		Clear();
	}
	/// <summary>
	/// With no session id, or no GameNetwork instance, the frame is dropped without any error.
	/// </summary>
	public static void SendFrame(DataFrame frame) {
		if(!string.IsNullOrEmpty(instance.id)) {
			frame.packetType = "MATCH_ACTION";
			frame.SetValue("sessionId", instance.id);
			if (GameNetwork.instance !=null)
				GameNetwork.SendFrame(frame);
		}
	}
	public static bool inGame { get {return GameReferee.P != null ? true :false ;}}
	public static bool IsEnded() {
		return instance.matchIsEnded;
	}

	public static IEnumerator OnLeaveOpponent() {
		Debug.Log("Opponent Left"); 
		if(inGame){ 
			// The reward is the local tank's remaining health, cut to an int and never negative;
			// for example, health 37.8 gives 37 coins.
			SetWinnerCoins(Mathf.Max(0, (int) GameReferee.P.GetOwnerTank().health));// Give points based on health left 
			var notification = new NotificationMessage(string.Empty, "Opponent left!", NotificationMessage.MessageType.Normal, null); 
			MessageBox.Show_Notification (notification, 5f, null, null, NotifioactionTheme.Theme_2); 
			yield return new WaitForSeconds(2);
		}
		// If the Result screen is open it handles the leave; otherwise the local player is
		// declared the winner.
		if(Result.p != null)Result.OnLeaveOpponent(); else { OnFinishGame(GetMyPositoin());}  
		MathThePlayerLevel.OnLeaveOpponent();
		GetOpponentPlayer().Leave();
	}

	/// <summary>
	/// The frame is sent before OnEndMatch, because Clear empties the session id that SendFrame
	/// needs.
	/// </summary>
	public static void EndMatch() {
		instance.matchIsEnded = true;
		var packet = new DataFrame();
		packet.body = "MATCH_END";
		SendFrame(packet);
		Match.OnEndMatch();
	}
	public static void OnEndMatch() {
		Match.Reset();
		Match.Clear();
	}
}
