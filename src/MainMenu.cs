/*
 * Drives menu navigation in the main menu scene through the static instance p. Start sets up
 * purchasing, music and the first-level tutorial, reopens any menu remembered in GameStaticData
 * and, when not logged in, opens the OfflinePlay menu as a lock. OpenMenu swaps currentMenu,
 * records the previous menu for Back, remembers returnable menus and refreshes the top panel and
 * background. SetLeague and SetChallenge store the chosen mode and open the Upgrade menu, from
 * where StartMatch loads the matchmaking scene; PlayOffline skips both and loads a level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MainMenu : MonoBehaviour {

    public static MainMenu p = null;
    /// <summary>
    /// Stored in GameStaticData rather than on this component; OpenReturnedMenu reads it in Start
    /// and then clears it.
    /// </summary>
    public static string lastReturnedMenu { 
        get {
            return GameStaticData.data.lastReturnedMenu;
        } set {
            GameStaticData.data.lastReturnedMenu = value;
        }
    }
    public bool autoLogin = true;
    public UpPanel upPanel;
    public MenuState currentState;
    public Menu currentMenu;
    public Menu firstMenu;
    public GameObject masterBackGround;
    public GameObject rootScene;
    public List<WindowsOpener> otherWindows;
    /// <summary>
    /// Set in Start to the OfflinePlay menu when not logged in; while it is current, Back does
    /// nothing and the back button stays hidden.
    /// </summary>
    public Menu lockMenu;
    public TutorialItem wellcome_Tutorial;
    public static bool goToReturnedMenu = false;
    public string testMenu;
    public Menu[] menus;

    void Awake()
    {
        p = this;
    }
    // Use this for initialization
    void Start () {
        if (IAPManager.instance) {
            IAPManager.instance.InitializePurchasing();
        }
        // With no GameNetwork instance and autoLogin on, scene index 0 is loaded and the rest of
        // Start is skipped.
        if (GameNetwork.instance == null && autoLogin) {
            LevelManager.LoadScene(0);
            return;
        }
        if(GameNetwork.GetLevel() == 1 && !wellcome_Tutorial.IsCompleted()) {
            wellcome_Tutorial.Play();
        }
        AudioManager.PlayMusic("mainMenu", 0.5f, 1f);
        upPanel = UpPanel.P;
        // Must be set before OpenReturnedMenu, because OpenMenu closes currentMenu first.
        currentMenu = firstMenu;
        rootScene.SetActive(false);

        OpenReturnedMenu();

        // Runs after OpenReturnedMenu, so when logged out the OfflinePlay menu replaces any
        // reopened menu.
        if( GameNetwork.instance && !GameNetwork.instance.isLogin) {
            lockMenu = GetMenu("OfflinePlay");
            if(lockMenu != null) {
                OpenMenu(lockMenu);
            }else {
                Debug.Log("lockMenu is null");
            }
        }
            
    }
    /// <summary>
    /// Returns the entry of menus with the highest sibling index, that is the one last among its
    /// siblings in the hierarchy; ties keep the earlier entry and an empty array gives null. For
    /// indices 2, 5 and 3 the menu at 5 wins. It reads the hierarchy, not currentMenu.
    /// </summary>
    public Menu GetCurrnetMenu() {
        Menu topMenu = null;
        foreach(var item in menus) {
            if(topMenu == null) {
                topMenu = item;
            }
            if(item.transform.GetSiblingIndex() > topMenu.transform.GetSiblingIndex()) {
                topMenu = item;
            }
        }
        return topMenu;
    }
    /// <summary>
    /// Matches GameObject names exactly and returns null when nothing matches.
    /// </summary>
    public static WindowsOpener FindMenuWindow(string windowName) {
        return p.otherWindows.Find(x => x.name == windowName);
    }
    public Menu[] GetAllMenus() {
        return FindObjectsOfType<Menu>();
    }
    /// <summary>
    /// Compares lowercased names, so "upgrade" finds "Upgrade"; returns the first match or null.
    /// </summary>
    public Menu GetMenu(string MenuName) {
        foreach (Menu  item in menus) {
            if( item.menuName.ToLower() == MenuName.ToLower()) {
                return item;
            }
        }
        return null;
    }
    public void CloseAll() {
        foreach (var item in menus) {
            item.Close();
        }
    }
    public static void CloseAllWindows() {
        if (p == null) {
            return;
        }
        foreach (var item in p.otherWindows) {
            item.Hide();
        }
    }
    /// <summary>
    /// Opens the remembered menu once and clears the name so a later Start does not reopen it; an
    /// unknown name yields null, which OpenMenu ignores, and the name is still cleared.
    /// </summary>
    public void OpenReturnedMenu() {
       if( !string.IsNullOrEmpty(MainMenu.lastReturnedMenu))
        {
            var returnMenu = GetMenu(MainMenu.lastReturnedMenu);
            OpenMenu(returnMenu);
            lastReturnedMenu = string.Empty;
        }
    }
    public static bool ExistInScene() {
        if(p != null) {
            return true;
        }
        return false;
    }
    public static void OpenMenu(string menuName) {
        if(p != null) {
            p.OpenMenu(p.GetMenu(menuName));
        }else {
            MenuNavigator.OpenMenu(menuName);
        }
    }
    /// <summary>
    /// prevMenu is captured before currentMenu changes so the target can go back to it; reopening
    /// the current menu makes it its own prevMenu. A returnedMenu target is remembered for the next
    /// Start, and a null target changes nothing.
    /// </summary>
    public void OpenMenu(Menu target) {

        if(target == null) { return; }
        target.prevMenu = currentMenu;
        currentMenu.Close();
        currentMenu.DisableChildProccess();
        if (target.returnedMenu) {
            MainMenu.lastReturnedMenu = target.menuName;
        }
        target.Open();
        currentMenu = target;
        OnChangeMenu();
        testMenu = MainMenu.lastReturnedMenu;
    }
    public void GoToMainManu() {
        OpenMenu(firstMenu);
    }
    /// <summary>
    /// On MainMenu asks before quitting. On Upgrade the borrowed coins are dropped and the match
    /// cleared; during an unfinished request match this happens only after confirming, and also
    /// rejects the request and returns home. Elsewhere the menu's own Back runs.
    /// </summary>
    public void Back() {

        if (currentMenu == lockMenu) {
            return;
        }
        if (currentMenu.menuName == "MainMenu") {
            MessageBox.p.Show_CustomButton_Icon(ShareResource.GetSticker("exit"), "Exit", "Do You Really Want To Exit?", "Stay", "Leave", MessageBox.Close, () => { Application.Quit(); });
        }
        else if(currentMenu.menuName == "Upgrade"){


            if (Match.GetMatchType() == MatchType.RequestMatch && !Match.IsEnded()) {
                MessageBox.p.Show_CustomButton_Icon(ShareResource.GetSticker("report"),"Are you sure?", "If you leave this menu, your match will be canceled!","No","Leave",MessageBox.Close,()=> {
                    GameNetwork.RemoveBorrowCoins();
                    RequestMatchManager.RejectMatchRequest();
                    GoToMainManu();
                    Match.Clear();
                });
            }
            else {
                GameNetwork.RemoveBorrowCoins();
                currentMenu.Back();
                Match.Clear();
            }

        }
        else {
            currentMenu.Back();
            Match.Clear();
        }
        
    }
    /// <summary>
    /// The lock menu and the first menu show settings instead of back; every other menu shows back.
    /// The master background is hidden only on the Upgrade menu.
    /// </summary>
    public void OnChangeMenu() {
        if (currentMenu == lockMenu) {
            upPanel.setting.gameObject.SetActive(true);
            upPanel.back.gameObject.SetActive(false);
        }
        else if (currentMenu == firstMenu) {
            upPanel.setting.gameObject.SetActive(true);
            upPanel.back.gameObject.SetActive(false);
        }
        else {
            upPanel.back.gameObject.SetActive(true);
            upPanel.setting.gameObject.SetActive(false);
        }
        if (currentMenu == GetMenu("Upgrade")) {
            masterBackGround.SetActive(false);
        } else {
            masterBackGround.SetActive(true);
        }
    }
    public void LoadLevel(string levelName) {
        LevelManager.LoadScene(levelName);
    }
    /// <summary>
    /// Only Normal leagues act. With 300 coins and a 500-coin league the player sees "Not enough
    /// coins!" and nothing is stored; otherwise any earlier borrowed amount is removed before the
    /// league price is borrowed.
    /// </summary>
    public void SetLeague(string league) {
        OnlineLeague onlineLeague = GameNetwork.instance.FindOnlineLeague(league);
        long ownCoins = GameNetwork.GetOnlineCoins();
        if (onlineLeague.type  == LeagueType.Normal) {
            
            if (ownCoins < onlineLeague.GetCoin()) {
                MessageBox.p.Show_AutoHide("Not enough coins!");
                return;
            }
            GameStaticData.data.gameMode = GameMode.OnllineTowPlayer;
            GameStaticData.data.onlineMode = GameOnlineMode.League;
            GameStaticData.data.selectedLeague = onlineLeague;
            // The stake is held from here and paid when an opponent is found (MathThePlayerLevel.OnMatched).
            GameNetwork.RemoveBorrowCoins();
            GameNetwork.BorrowingCoins(onlineLeague.GetCoin());
            OpenMenu(GetMenu("Upgrade"));
            
        }

    }
    /// <summary>
    /// Same flow as SetLeague for challenges, but an unknown name returns early and no coins are
    /// borrowed here.
    /// </summary>
    public void SetChallenge(string challenge) {
        Challenge onlineChallenge = GameNetwork.FindOnlineChallenge(challenge);
        if (onlineChallenge == null) {
            return;
        }
        long ownCoins = GameNetwork.GetOnlineCoins();
        if (onlineChallenge.type == ChallengeType.Normal) {
            
            if (ownCoins < onlineChallenge.coin) {
                MessageBox.p.Show_AutoHide("Not enough coins!");
                return;
            }
            GameStaticData.data.gameMode = GameMode.OnllineTowPlayer;
            
            GameStaticData.data.onlineMode = GameOnlineMode.Challenge;
            GameStaticData.data.selectedChallenge = onlineChallenge;
            OpenMenu(GetMenu("Upgrade"));
        }

    }
    /// <summary>
    /// Each handled mode sets the player's tank on Match before loading the matchmaking scene, and
    /// the league path builds the match from the selected league first; any other mode only plays
    /// the sound.
    /// </summary>
    public void StartMatch() {

        AudioManager.PlayAudioFx(ShareResource.instance.goToMatchAudioFx, 0.6f, 1f, true);
        if (GameStaticData.data.onlineMode == GameOnlineMode.League && GameStaticData.data.selectedLeague != null) {
            TankData enemyTank = TankManager.instance.GetMyTankData();
            Match.MatchLeague(GameStaticData.data.selectedLeague, enemyTank);
            Match.SetMyTank(TankManager.instance.GetMyTankData());
            GoToMatchThePlayer();
        }
        if (GameStaticData.data.onlineMode == GameOnlineMode.Challenge) {
            Match.SetMyTank(TankManager.instance.GetMyTankData());
            GoToMatchThePlayer();
        }
        if (GameStaticData.data.onlineMode == GameOnlineMode.RequestMatch) {
            Match.SetMyTank(TankManager.instance.GetMyTankData());
            GoToMatchThePlayer();
        }
    }
    public void GoToMatchThePlayer() {
        LevelManager.LoadScene("matchThePlayer");
    }
    /// <summary>
    /// Builds a local 500-coin league named "offline", resets the inventory to offline defaults and
    /// loads the desert level directly, skipping the Upgrade menu and matchmaking.
    /// </summary>
    public void PlayOffline() {
        OnlineLeague offlineLeague = new OnlineLeague();
        offlineLeague.SetCoin(500);
        offlineLeague.name = "offline";
        offlineLeague.type = LeagueType.Normal;
        GameStaticData.data.selectedLeague = offlineLeague;
        Inventory.SetOfflineDefault();
        GameStaticData.data.gameMode = GameMode.OfflineTowPlayer;
        Match.MakeOffline();
        LevelManager.LoadScene("level_OldDesert");
        
    }
    public void Tournament () {
        LevelManager.LoadScene("Tournament");
    }
}
