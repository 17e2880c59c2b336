/*
 * Drives the post-match result screen: it shows both players, counts the match pot down into the
 * winner's coins, and plays the extra and bonus coin effects, then the XP and cup results. Start
 * is a coroutine that sets the screen up, grants the coins at once through SetCoinToWinner, and
 * then runs FillCoin, ExtraCoinEffect and MakeCoins as timed animations. Those animations share
 * currentCoin so the header shows the running total. The rematch flow runs through AskForReMatch,
 * OnRematchRequest and AcceptRematch into ReMatch, OnRematchAccept and RematchProcess. The static
 * p and lastEarnCup let static network callbacks reach the live screen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;

/// <summary>
/// The static p is assigned in Awake, so the static callbacks OnLeaveOpponent and OnLevelUp reach
/// the current screen and do nothing when none exists.
/// </summary>
public class Result : MonoBehaviour {
	public static Result p;
	public MatchInfoSlot matchInfoSlot;
	public UserInfo player_Left;
	public UserInfo player_Rigth;
	public GameObject cupRoot;
	public GameObject xpRoot;

	public CanvasGroup fadeElements;
	public Animator intractElementsPanel;

	public float fadeSpeed = 2;
	bool rematchRequested = false;
	/// <summary>
	/// Set when the local player asks first, so an incoming request from the opponent is accepted
	/// at once instead of showing the accept button.
	/// </summary>
	bool askForRematch = false;
	public Button rematchBtn;
	public Button shareBtn;
	public Button acceptRematchBtn;
	public GameObject radioItem;
	public Transform coinsAnimationParent;
	public GameObject coinSmaple;
	public GameObject remathSampleCoin;

	public RectTransform winPanel;
	public Animator effectAnimator;

	public TextMeshProUGUI xpText;
	public TextMeshProUGUI cupText;
	public AudioClip winAudioEffect;
	public AudioClip loseAudioEffect;
	public AudioSource coinLoopAudioSource;

	public Button friendRequestBtn;
	Animator resultAnimator;

	public AudioClip remathCoinFx;

	public Text rightCoin_Txt;
	public Text leftCoin_Txt;
	public TextMeshProUGUI matchCoin_Txt;

	public Text extraTitle_Txt;
	public Text extraCoins_Txt;

	public WindowsOpener gemShop;

	public ProfileUI profile;

	/// <summary>
	/// The local player's coin total as shown on screen. It starts from the online value and is
	/// raised step by step as each coin effect runs, so the header can be forced to match.
	/// </summary>
	SLong currentCoin = new SLong();
	SInt winnerCoin = new SInt();
	SInt exteraCoins = new SInt();
	SInt bonusCoins = new SInt();
	public SInt matchRound = new SInt();
	SInt cupCoin = new SInt();
	/// <summary>
	/// Guards SetXP so XP is added once even though MakeCoins may run several times.
	/// </summary>
	bool xpGiven;

	public TutorialItem GoToLeague_Tutorial;

	void Awake(){
		p = this;	

		resultAnimator = GetComponent<Animator>();
	}

	IEnumerator Start() {
		AudioManager.SetMasterVolume (1);

		effectAnimator.gameObject.SetActive(false);

		if(Match.GetMatchType() == MatchType.EditorTest){
			Match.MakeDevMode();
		}

		// The extra coins are granted in SetCoinToWinner but are not counted into winnerCoin; they
		// are shown separately by ExtraCoinEffect.
		winnerCoin.value   = Match.GetMatchCoins();
		exteraCoins.value = Match.GetWinnerExtraCoins();
		bonusCoins.value = 0;

		// A fourth series win pays the league coins as a bonus and a seventh pays twice that, so
		// with league coins of 50 the bonus is 50 or 100. The seventh win also swaps the rematch
		// button for the share button.
		if(Match.GetWinnerPlayer().GetWinCount()==4){
			bonusCoins.value = Match.GetLeagueCoins() ;
		}
		else if(Match.GetWinnerPlayer().GetWinCount()==7){
			bonusCoins.value = Match.GetLeagueCoins() *2;
			rematchBtn.gameObject.SetActive(false);
			shareBtn.gameObject.SetActive(true);
		}
		
		matchInfoSlot.RefreshInfo();

		//calulate new coin
		if(GameNetwork.instance!=null){
			currentCoin.value = GameNetwork.GetOnlineCoins();
		}
		else{
			StopCoroutine(Start());
		}

		matchCoin_Txt.text = winnerCoin.value.ToString();
		player_Left.name.text = Match.GetMyPlayer().playerName;
		player_Rigth.name.text = Match.GetTargetPlayer().playerName;
		
		Match.GetMyPlayer().playerAvatar.SetAvatarToImage(player_Left.avatar);
		Match.GetTargetPlayer().playerAvatar.SetAvatarToImage(player_Rigth.avatar);

		player_Left.SetLevel(Match.GetMyPlayer().level);
		player_Rigth.SetLevel(Match.GetTargetPlayer().level);
		
		player_Left.flag.sprite = FlagResurces.CodeToSprite(Match.GetMyPlayer().regionCode);
		player_Rigth.flag.sprite = FlagResurces.CodeToSprite(Match.GetTargetPlayer().regionCode);

		if(GameNetwork.IsFriend(Match.GetTargetPlayer().id)||GameNetwork.IsExistFriendRequest(Match.GetTargetPlayer().id)){
			friendRequestBtn.gameObject.SetActive(false);
		}

		// For example, league coins of 50 and a match round of 3 give 150.
		cupCoin.value = Match.GetLeagueCoins() * Match.GetMatchRound();

		if(Match.IsMyWinner()){
			winPanel.position = player_Left.transform.position;
			AudioManager.PlayAudioFx(winAudioEffect,.6f,1,true,0);

			player_Left.SetWinCount(Match.GetMyPlayer().GetWinCount()-1);
			player_Rigth.SetWinCount(Match.GetOpponentPlayer().GetWinCount());
		}
		else{
			winPanel.position = player_Rigth.transform.position;
			AudioManager.PlayAudioFx(loseAudioEffect,.6f,1,true,0);
			
			player_Left.SetWinCount(Match.GetMyPlayer().GetWinCount());
			player_Rigth.SetWinCount(Match.GetOpponentPlayer().GetWinCount()-1);
		}

		// Training matches have no series or opponent to interact with, so the series progress and
		// all social and rematch controls are hidden.
		if(Match.GetMatchType() == MatchType.Training) {
			player_Left.HideWinProgress();
			player_Rigth.HideWinProgress();
			rematchBtn.gameObject.SetActive(false);
			friendRequestBtn.gameObject.SetActive(false);
			acceptRematchBtn.gameObject.SetActive(false);
			radioItem.SetActive(false);
			shareBtn.gameObject.SetActive(false);
		}

		// The coins are granted one frame in, before any animation runs, so the reward is kept
		// even if the player leaves during the effects.
		yield return new WaitForEndOfFrame();
		SetCoinToWinner();
		yield return new WaitForSeconds(2);

		calculate();

		AudioManager.SetMusicVolume("garage", 0.3f, 1f);
		AudioManager.PlayMusic("garage",0.5f,1);

		player_Left.SetWinCount(Match.GetMyPlayer().GetWinCount());
		player_Rigth.SetWinCount(Match.GetOpponentPlayer().GetWinCount());

		if(!Match.OpponentExistInMatch()){
			OnLeaveOpponent();
		}

		// The extra coin effect plays only when the extra coins are more than a tenth of the pot.
		// With a pot of 100, 15 extra coins are shown and 10 are not.
		if(Match.GetWinnerExtraCoins()>Match.GetMatchCoins()*.1f ){
			yield return new WaitForSeconds(3);

			StartCoroutine(ExtraCoinEffect(Match.GetWinnerExtraCoins(),"Extra Coins"));
		}

		// The bonus waits and counters run on every screen, but the bonus effect plays only on the
		// winner's screen. The coins were already added in SetCoinToWinner.
		if(Match.GetWinnerPlayer().GetWinCount()==4){
			yield return new WaitForSeconds(3);
			if(Match.IsMyWinner()){
				MissionManager.OnCustomEvent("4win");
				StartCoroutine(ExtraCoinEffect(bonusCoins.value,"4 Victories Bonus"));
			}
		}
		if(Match.GetWinnerPlayer().GetWinCount()==7){
			yield return new WaitForSeconds(3);
			if(Match.IsMyWinner()){
				MissionManager.OnCustomEvent("7win");
				StartCoroutine(ExtraCoinEffect(bonusCoins.value,"7 Victories Bonus"));
			}
		}

		// The buttons appear only after every queued effect has had time to start.
		yield return new WaitForSeconds(3.2f);
		ShowIntractElements();
	}

	public void GoToMenu(){
		// Both series win counts are reset to zero, so leaving ends the series and a later match
		// starts from 0 to 0.
		Match.EndMatch();

		GameStaticData.data.left_winCount = 0;
		GameStaticData.data.right_winCount = 0;

		AnalyticsManager.DesignEvent(AnalyticsManager.Event.Button, AnalyticsManager.Event.BackToMainMenu);
		LevelManager.LoadScene("MainMenu",true,true);
	}

	public void GoToLeague(){
		Match.EndMatch();

		GameStaticData.data.left_winCount = 0;
		GameStaticData.data.right_winCount = 0;
		
		AnalyticsManager.DesignEvent(AnalyticsManager.Event.Button, AnalyticsManager.Event.BackToBattleSceneSelect);
		
		MainMenu.OpenMenu("League");
	}

	public void AskForReMatch(){
		// A rematch costs the league coins as a stake, the same amount RematchProcess takes later.
		// Without enough coins the gem shop opens instead.
		if(GameNetwork.HasCoins(Match.GetLeagueCoins())){
			player_Left.ShowMessage("I want to play again!");
			askForRematch = true;
			Match.ReMatch();
		}
		else{
			player_Left.ShowMessage("Oops! my coins are not enough! :(");
			gemShop.Open();
		}
	}

	public void AcceptRematch(){
		Debug.Log("AcceptRematch : "+rematchRequested);
		if(GameNetwork.HasCoins(Match.GetLeagueCoins())){
			player_Left.ShowMessage("OK! let's go!");
			Match.ReMatch();
		}
		else{
			player_Left.ShowMessage("Oops! my coins are not enough! :(");
			gemShop.Open();
		}
	}

	/// <summary>
	/// Called when the opponent asks for a rematch. The opponent's message is shown for 20 seconds,
	/// and only for the first request.
	/// </summary>
	public void OnRematchRequest(){

		rematchBtn.gameObject.SetActive(false);

		if(!askForRematch)
			acceptRematchBtn.gameObject.SetActive(true);
		else{
			AcceptRematch();
		}

		if(!rematchRequested){
			player_Rigth.ShowMessage("I want to play again!", 20f);
			rematchRequested = true;
		}

	}

	/// <summary>
	/// Started by ReMatch. It sets the coin texts to their starting state, with the pot at 0 and
	/// each stake at the league coins, before the "ReMatch" animation runs. RematchNumberAnimating
	/// then counts them from those values.
	/// </summary>
	IEnumerator OnRematchAccept(){

		HideIntractElements();

		if(!rematchRequested)
			player_Rigth.ShowMessage("OK! Let's go!");
		
		acceptRematchBtn.gameObject.SetActive(false);

		yield return new WaitForEndOfFrame();
		AudioManager.StopMusic();

		// Refreshed from the server so the rematch counts start from the coins left after this
		// match.
		currentCoin.value = GameNetwork.GetOnlineCoins();
		resultAnimator.Play("ReMatch");
		matchCoin_Txt.text = "0";
		leftCoin_Txt.text = rightCoin_Txt.text = Match.GetLeagueCoins().ToString();
		
	}

	public void GoToGame(){
		LevelManager.LoadScene(Match.GetSceneName(),true,true);
	}

	void LoadMatch(){

	}

	public void calculate(){
		StartCoroutine(FillCoin());
	}

	/// <summary>
	/// Pot coins are added to currentCoin in one step when the local player won. The loop only
	/// animates the pot text, which drains at half the pot per second. With a pot of 200, after one
	/// second progress is 0.5, counted is 100, and the text shows 100. A pot of 0 skips the loop.
	/// </summary>
	public IEnumerator FillCoin() {
		int countedCoins = 0;
		float progress = 0;

		if(Match.IsMyWinner()){
			currentCoin.value += winnerCoin.value;
			UpPanel.ForceChangeCoins(currentCoin.value);
		}

		while (countedCoins != winnerCoin.value) {
			progress += Time.deltaTime * .5f;
			countedCoins = (int) (Mathf.Clamp01(progress)*winnerCoin.value);
			
			matchCoin_Txt.text = Mathf.Max(Mathf.RoundToInt(winnerCoin.value - countedCoins) , 0).ToString();
			
			yield return null;
		}
	
		StartCoroutine(FadeIn(fadeElements, fadeSpeed));
	}

	/// <summary>
	/// The counter works like FillCoin: it drains over two seconds after a 0.9 second wait that
	/// lines up with the "ExtraCoins" trigger. Each call also starts MakeCoins, so coins fly for
	/// every bonus.
	/// </summary>
	public IEnumerator ExtraCoinEffect(int coins,string title){
		int countedCoins = 0;
		float progress = 0;
		extraTitle_Txt.text = title;

		resultAnimator.SetTrigger("ExtraCoins");

		yield return new WaitForSeconds(.9f);

		StartCoroutine(MakeCoins());

		if(Match.IsMyWinner()){
			currentCoin.value +=coins;
			UpPanel.ForceChangeCoins(currentCoin.value);
		}

		while (countedCoins != coins) {
			progress += Time.deltaTime * .5f;
			countedCoins = (int) (Mathf.Clamp01(progress)*coins);
			
			extraCoins_Txt.text = Mathf.Max(coins - countedCoins , 0).ToString();

			yield return null;
		}
		
		StartCoroutine(FadeIn(fadeElements, fadeSpeed));

	}
	
	/// <summary>
	/// Coins are credited only on the winner's side: the pot, then any bonus and any extra coins,
	/// each under its own analytics id. A challenge cell is marked completed only on a win.
	/// </summary>
	public void SetCoinToWinner(){
		if(Match.IsMyWinner()){
			GameNetwork.EarnCoins(winnerCoin.value, false, AnalyticsManager.ItemIds.BattleScene);

			if(bonusCoins.value>0)
				GameNetwork.EarnCoins(bonusCoins.value, false, AnalyticsManager.ItemIds.RematchPrize);

			if(exteraCoins.value>0)
				GameNetwork.EarnCoins(exteraCoins.value, false, AnalyticsManager.ItemIds.ExtraCoin);
		
			if(Match.GetMatchType() == MatchType.Challange)
				Match.GetChallengeCellData().isCompleted = true;
		}
	}

	/// <summary>
	/// A winner's XP is a random multiplier times the level-based win XP, plus a league-based
	/// bonus. Two more win-XP-sized terms are added when the opponent has more cups or is a friend.
	/// A loser gets the level-based loss XP.
	/// </summary>
	void SetXP(){
		float earnXP;
		if(Match.IsMyWinner()){
			earnXP = UnityEngine.Random.Range(GameNetwork.RemoteKeyValueFloat("winEarnXp_min_mag"),GameNetwork.RemoteKeyValueFloat("winEarnXp_max_mag")) * GameNetwork.RemoteEvalulateLineValue("winXp",GameNetwork.GetLevel());
			earnXP+= GameNetwork.RemoteEvalulateLineValue("battleSceneBonusXPmag",Match.GetLeague().index) * GameNetwork.RemoteEvalulateLineValue("winXp",GameNetwork.GetLevel());
			if(Match.GetOpponentPlayer().cup>Match.GetMyPlayer().cup)
				earnXP+= GameNetwork.RemoteEvalulateLineValue("winXp",GameNetwork.GetLevel()) * GameNetwork.RemoteKeyValueFloat("friendRequest_mag");
			if(GameNetwork.IsFriend(Match.GetOpponentPlayer().id))
				earnXP+= GameNetwork.RemoteEvalulateLineValue("winXp",GameNetwork.GetLevel()) * GameNetwork.RemoteKeyValueFloat("friendRequest_mag");
		}
		else{
			earnXP = GameNetwork.RemoteEvalulateLineValue("loseXp",GameNetwork.GetLevel());
		}

		// Cast toward zero, so 0.7 becomes 0. The XP panel is then hidden, but AddExperience is
		// still called, with 0.
		earnXP = (int)earnXP;

		xpText.text = "+" + (int)earnXP; 

		if(earnXP < 1){
			xpRoot.gameObject.SetActive(false);
		}
		
		GameNetwork.AddExperience((int)earnXP);
	}

	/// <summary>
	/// Only a win scores: half the level gap plus 2, clamped to 1 through 10. A loser 6 levels
	/// above the winner gives 3 + 2 = 5. A winner 10 levels higher gives -3, which clamps to 1.
	/// </summary>
	float GetWinScore(){
		float value;
		if(Match.IsMyWinner())
			value = Mathf.Clamp((Match.GetLoserPlayer().level - Match.GetWinnerPlayer().level)/2+2 , 1,10);
		else
			value = 0;
		return value;
	}

	/// <summary>
	/// Holds the last cup change reported by OnEarnCup, which stores a positive value, or
	/// OnLoseCup, which stores a negative one. Being static, it keeps its value until the next
	/// report.
	/// </summary>
	static int lastEarnCup = 0;

	/// <summary>
	/// Gains get a "+" sign. Losses already carry their minus sign, and 0 hides the cup panel.
	/// </summary>
	void SetCup(){
		if(lastEarnCup >= 1){
			cupText.text = "+"+lastEarnCup;
		}
		else if(lastEarnCup <= -1){
			cupText.text = ""+lastEarnCup;
		}
		else{
			cupRoot.SetActive(false);
		}
	}
	
	/// <summary>
	/// Sends 23 coins in four waves with a shrinking spread and slower pacing, then grants XP (on the
	/// first run only) and cups and plays the closing effect. XP and cups are set only when this runs.
	/// </summary>
	IEnumerator MakeCoins(){
		coinLoopAudioSource.Play();

		// The coin sprites are flipped when the local player won.
		bool mirrored = Match.IsMyWinner();
		int i = 0;
		
		for(i=0;i<8;i++){
			MakeResultCoin(20 , mirrored);
			yield return new WaitForSeconds(.01f);
		}
		
		for(i=0;i<6;i++){
			MakeResultCoin(15 , mirrored);
			yield return new WaitForSeconds(.05f);
		}
		
		for(i=0;i<5;i++){
			MakeResultCoin(15 , mirrored);
			yield return new WaitForSeconds(.05f);
		}
		for(i=0;i<4;i++){
			MakeResultCoin(4 , mirrored);
			yield return new WaitForSeconds(.09f);
		}
		
		yield return new WaitForSeconds(.4f);
		
		coinLoopAudioSource.Stop();

		// The intro clip and every extra coin effect fly coins, but the XP is granted once.
		if(!xpGiven){
			xpGiven = true;
			SetXP();
		}
		SetCup();

		effectAnimator.gameObject.SetActive(true);
		effectAnimator.Play("Effect");
	}

	/// <summary>
	/// Coins fly first, and after half a second the stake counters start and the league coins are
	/// charged.
	/// </summary>
	public IEnumerator RematchProcess(){
		AudioManager.PlayAudioFx(remathCoinFx,.6f,1,true,0);
		StartCoroutine(MakeRemathCoins());
		
		yield return new WaitForSeconds(.5f);
		
		
		StartCoroutine(RematchNumberAnimating());
		GameNetwork.UseCoins(Match.GetLeagueCoins(), true, AnalyticsManager.ItemIds.BattleScene);

	}

	IEnumerator MakeRemathCoins(){

		int i = 0;
		
		// Twenty-eight coins in three waves. The spread narrows and the pacing slows, like the
		// result coins.
		for(i=0;i<10;i++){
			MakeRemathCoin(20);
			yield return new WaitForSeconds(.01f);
		}
		
		for(i=0;i<8;i++){
			MakeRemathCoin(15);
			yield return new WaitForSeconds(.05f);
		}

		for(i=0;i<10;i++){
			MakeRemathCoin(15);
			yield return new WaitForSeconds(.05f);
		}

	}

	IEnumerator RematchNumberAnimating(){
		// The pot counts up to the match coins while each stake counts down from the league coins
		// over 2 seconds.
		int matchCoins = Match.GetMatchCoins();
		int stakeCoins = Match.GetLeagueCoins();
		float progress = 0;
		// Progress is clamped at 1, so the loop's final pass shows exactly the full pot and a zero
		// stake before it exits.
		while(progress<1){
			progress = Mathf.Clamp01(progress+Time.deltaTime*.5f);

			matchCoin_Txt.text = "" + Mathf.RoundToInt(matchCoins*progress);
			leftCoin_Txt.text = rightCoin_Txt.text = ((1-progress) * stakeCoins).ToString("#");
			yield return true;
		}
		leftCoin_Txt.text = rightCoin_Txt.text = string.Empty;
	}

	/// <summary>
	/// Each coin gets a random offset within the spread, 1.2 times wider vertically, and a random
	/// animation speed. Its tint moves up to 20 percent toward red and starts fully transparent.
	/// </summary>
	void MakeResultCoin(float spread , bool mirrored){
		GameObject coin = Instantiate(coinSmaple, coinsAnimationParent);

		coin.GetComponent<RectTransform>().localPosition = new Vector3(UnityEngine.Random.Range(-1f,1f)*spread,UnityEngine.Random.Range(-1.2f,1.2f)*spread,0);
		// The coin is spawned under the animation parent so it takes that position, then moved up
		// one level. SetParent keeps its world position by default.
		coin.transform.SetParent(coin.transform.parent.parent);
		coin.GetComponent<Animator>().speed = UnityEngine.Random.Range(1f,1.6f);
		coin.transform.localScale = new Vector3(mirrored?-1:1,1,1);
		coin.transform.Find("g").localScale = new Vector3(mirrored?-1:1,1,1);
		Color color = Color.Lerp(Color.white,Color.red,UnityEngine.Random.Range(0f,.2f) );
		color.a = 0;
		coin.transform.Find("g").GetComponent<Image>().color = color;
	}

	bool mirrorRematchCoin = false;
	/// <summary>
	/// Same as MakeResultCoin, except the mirroring alternates from coin to coin through
	/// mirrorRematchCoin, and the tint moves up to 10 percent toward red.
	/// </summary>
	void MakeRemathCoin(float spread){
		GameObject coin = Instantiate(remathSampleCoin, coinsAnimationParent);
		
		coin.GetComponent<RectTransform>().localPosition = new Vector3(UnityEngine.Random.Range(-1f,1f)*spread,UnityEngine.Random.Range(-1.2f,1.2f)*spread,0);
		coin.GetComponent<Animator>().speed = UnityEngine.Random.Range(1f,1.6f);
		coin.transform.localScale = new Vector3(mirrorRematchCoin?-1:1,1,1);
		coin.transform.Find("g").localScale = new Vector3(mirrorRematchCoin?-1:1,1,1);
		Color color = Color.Lerp(Color.white,Color.red,UnityEngine.Random.Range(0f,.1f) );
		color.a = 0;
		coin.transform.Find("g").GetComponent<Image>().color = color;
		mirrorRematchCoin= !mirrorRematchCoin;
	}

	public IEnumerator FadeOut(CanvasGroup canvasGroup,float speed = 1) {
		while(canvasGroup.alpha > 0){
			canvasGroup.alpha -= Time.deltaTime*speed;
			yield return null;
		}
	}

	/// <summary>
	/// Alpha rises by speed per second; fadeSpeed 2 gives half a second from 0. The last step can
	/// overshoot, so it is pinned to 1.
	/// </summary>
	public IEnumerator FadeIn(CanvasGroup canvasGroup,float speed = 1) {
		while(canvasGroup.alpha < 1){
			canvasGroup.alpha += Time.deltaTime*speed;
			yield return null;
		}
		canvasGroup.alpha = 1;
	}
	
	public void ReMatch(){
		AnalyticsManager.DesignEvent(AnalyticsManager.Event.Action, AnalyticsManager.Event.Rematch);
		StartCoroutine(OnRematchAccept());

	}

	public void FriendRequest(){
		MessageBox.ShowShortMessage("Request sent" , friendRequestBtn.transform.position);
		GameNetwork.FriendRequest(Match.GetTargetPlayer().id);
		friendRequestBtn.gameObject.SetActive(false);
	}

	public void ShowOpponentProfile(){
		if(Match.GetMatchType()!=MatchType.Training){
			
		}
	}

	/// <summary>
	/// Once the opponent is gone a rematch cannot happen, so the chat item and both rematch buttons
	/// are hidden. Start also calls this when the opponent left before the screen loaded.
	/// </summary>
	public static void OnLeaveOpponent(){
		if(p!=null){
			p.player_Rigth.ShowMessage("Opponent Left!");
			p.radioItem.SetActive(false);
			p.rematchBtn.gameObject.SetActive(false);
			p.acceptRematchBtn.gameObject.SetActive(false);
		}
	}

	public static void OnLevelUp(){
		if(p==null)return;
		p.player_Left.SetLevel(GameNetwork.GetLevel());
	}

	public void ShowIntractElements(){
		intractElementsPanel.SetTrigger("Show");
		// The tutorial is played only while it is not yet completed.
		if(!GoToLeague_Tutorial.IsCompleted())
			GoToLeague_Tutorial.Play();
	}

	public void HideIntractElements(){
		intractElementsPanel.SetTrigger("Hide");
	}

	/// <summary>
	/// Called from outside with the cups gained. The value is stored for SetCup, which shows it
	/// when MakeCoins finishes.
	/// </summary>
	public static void OnEarnCup(int cup){
		AnalyticsManager.AddResourceEvent(
			AnalyticsManager.ResourceEvent.Earn, 
			AnalyticsManager.ResurceType.Cup, 
			cup,
			AnalyticsManager.ItemIds.BattleScene);

		lastEarnCup = cup;
	}

	public static void OnLoseCup(int cup){

		AnalyticsManager.AddResourceEvent(
			AnalyticsManager.ResourceEvent.Use, 
			AnalyticsManager.ResurceType.Cup, 
			cup,
			AnalyticsManager.ItemIds.BattleScene);
		
		// Stored negated, so SetCup shows a loss of 8 as "-8".
		lastEarnCup = - cup;
	}

	public void PlayAudioFx(AudioClip clip){
		AudioManager.PlayAudioFx(clip);
	}
}
