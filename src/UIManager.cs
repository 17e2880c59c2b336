/*
 * Drives the in-match HUD for a two-player tank game. Start fills the left and right player panels
 * from Match, swapping them when GameManager's reverseCam is set, and opens the control panel only
 * in offline matches. Each frame, Update animates the turn timers, moves the current tank from the
 * slider and detects turn changes, while LateUpdate reads both tanks' health and pushes it to the
 * panels when it changes. Turn changes, revolver changes and firing all go through ActivePanel and
 * SetFireButton, which decide whether the controls and the fire button can be used.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIManager : MonoBehaviour {
    public static UIManager P;

    public ControlPanel controlPanel;

    public Slider moveSlider;

    public UserInfo player_left;

    public UserInfo Player_right;

    public Animator winAnimation;

    public Transform InternetAlert;

    private GameReferee gameReferee;
    private GameManager gameManager;

    public ProfileUI profile;

    public bool isWorking = true;

    /// <summary>
    /// Holds the last seen online turn ownership, so OnTurnChange runs only when it flips.
    /// </summary>
    public bool isMyTurn;

    public AudioClip fireBtnAudio;

    public Animator fastTurnScreenEffectAnimator;

    /// <summary>
    /// Offline turn changes are detected by comparing against this value.
    /// </summary>
    private SessionPosition lastTurn;
    /// <summary>
    /// Values are per displayed side after the camera swap, so leftCoin belongs to the tank shown
    /// on the left.
    /// </summary>
    private int leftCoin;
    private int rightCoin;

    /// <summary>
    /// Both start at 0, so the first LateUpdate with nonzero health updates both panels.
    /// </summary>
    private int lastLeftCoin { get; set; }
    private int lastRightCoin { get; set; }

    void Awake () {
        P = this;
    }

    void Start () {

        if ( SceneManager.GetActiveScene ().name == "level_CrystalCave" ) {
            player_left.name.color = Color.white;
            Player_right.name.color = Color.white;
        }

        gameReferee = GameReferee.P;
        gameManager = GameManager.P;

        // Seeding with the current turn keeps the offline branch of Update from reporting a change
        // on the first frame.
        lastTurn = gameReferee.turn;

        // With reverseCam the right player is shown on the left and the left player on the right;
        // LateUpdate and SetLastFireInfo apply the same swap.
        if ( !GameManager.P.reverseCam ) {
            player_left.SetInfo ( Match.GetLeftPlayer () );
            Player_right.SetInfo ( Match.GetRightPlayer () );
        } else {
            player_left.SetInfo ( Match.GetRightPlayer () );
            Player_right.SetInfo ( Match.GetLeftPlayer () );
        }

        if ( Match.GetMatchType () == MatchType.Offline ) {
            ActivePanel ( true );
        } else {
            ActivePanel ( false );
        }

    }

    void LateUpdate () {
        if ( !GameManager.P.reverseCam ) {
            // Health is floored at 0 and truncated, so -3.7 shows as 0 and 42.9 as 42.
            leftCoin = ( int ) Mathf.Max ( gameReferee.GetLeftTank ().GetTank ().health , 0 );
            rightCoin = ( int ) Mathf.Max ( gameReferee.GetRightTank ().GetTank ().health , 0 );
        } else {
            leftCoin = ( int ) Mathf.Max ( gameReferee.GetRightTank ().GetTank ().health , 0 );
            rightCoin = ( int ) Mathf.Max ( gameReferee.GetLeftTank ().GetTank ().health , 0 );
        }

        if ( lastLeftCoin != leftCoin ) {
            OnChangeTankCoins ( SessionPosition.Left );
            lastLeftCoin = leftCoin;
        }

        if ( lastRightCoin != rightCoin ) {
            OnChangeTankCoins ( SessionPosition.Right );
            lastRightCoin = rightCoin;
        }
    }

    void Update () {
        // The active side's timer shows 1 minus GetWeightTime, so a weight of 0.25 gives 0.75,
        // while the other side's timer shows 0 and is hidden.
        if ( gameReferee.turn == Match.GetMyPositoin () ) {
            player_left.timerSlider.value = 1 - gameReferee.GetWeightTime ();
            Player_right.timerSlider.value = 0;

            player_left.timerAnimator.SetBool ( "show" , true );
            Player_right.timerAnimator.SetBool ( "show" , false );
        } else {
            player_left.timerSlider.value = 0;
            Player_right.timerSlider.value = 1 - gameReferee.GetWeightTime ();

            player_left.timerAnimator.SetBool ( "show" , false );
            Player_right.timerAnimator.SetBool ( "show" , true );
        }

        MoveLocation ();

        // Online, a turn change means a change in whether this client may act (it owns the turn
        // and canUse is set); offline, it means any change of gameReferee.turn.
        if ( Match.GetMatchType () != MatchType.Offline ) {
            // Non-offline matches that are not online games skip turn detection entirely.
            if ( gameManager.IsOnlineGame () ) {
                if ( gameReferee.IsOwnerTurn () && gameManager.canUse ) {
                    if ( !isMyTurn ) {
                        OnTurnChange ( gameReferee.turn );
                        isMyTurn = true;
                    }
                } else {
                    if ( isMyTurn ) {
                        OnTurnChange ( gameReferee.turn );
                        isMyTurn = false;
                    }
                }
            }
        } else {
            if ( gameReferee.turn != lastTurn ) {
                OnTurnChange ( gameReferee.turn );
                lastTurn = gameReferee.turn;
            }
        }
    }

    public void OnTurnChange ( SessionPosition turn ) {
        // Ammo availability is rechecked on every turn change, before the panel and slots are set.
        Revolver.instance.ChekAmmoAvalabel ();
        if ( Match.GetMatchType () == MatchType.Offline ) {
            ActivePanel ( true );
            // Offline, both players share this device, so the panel opens on every turn and the
            // revolver reopens its last slot.
            Revolver.instance.CloseAllSlot ();
            Revolver.instance.OpenLastSlot ();
            SetFireButton ();
        } else {
            if ( Match.GetMatchType () != MatchType.Training ) {
                // The panel opens when the match is not an online game, or, online, when this
                // client owns the turn, can act and the game has not ended; && binds tighter than
                // ||.
                ActivePanel ( !gameManager.IsOnlineGame () || gameManager.IsOnlineGame () && gameReferee.IsOwnerTurn () && gameManager.canUse && !gameReferee.endGame );
            }
            Revolver.instance.CloseAllSlot ();
            if ( gameManager.IsOnlineGame () ) {
                if ( gameReferee.IsOwnerTurn () ) {
                    Revolver.instance.OpenLastSlot ();
                }
            }
            SetFireButton ();
        }
    }

    public void ActivePanel ( bool active ) {

        // Training matches neither open nor close the panel here.
        if ( Match.GetMatchType () != MatchType.Training ) {

            if ( active ) {
                controlPanel.Open ();
                if ( Match.GetMatchType () == MatchType.Offline ) {
                    // Offline, the turn banner goes on the current tank's panel; otherwise it
                    // always goes on the left panel.
                    GetMyUserInfo ().uiTurnInfo.ShowYourTurn ();
                } else {
                    player_left.uiTurnInfo.ShowYourTurn ();
                }
            } else {
                controlPanel.Close ();
                if ( Match.GetMatchType () == MatchType.Offline ) {
                    GetMyUserInfo ().uiTurnInfo.HideYourTurn ();
                } else {
                    player_left.uiTurnInfo.HideYourTurn ();
                }
            }
        }
    }

    public void OnRevolverChange () {
        // Online, revolver changes during the opponent's turn leave the fire button unchanged.
        if (gameManager.IsOnlineGame () && !gameReferee.IsOwnerTurn () ) {
            return;
        }

        SetFireButton ();
    }

    public void SetFireButton () {
        // A closed panel always disables the fire button; in Training the later checks are
        // skipped, so the button keeps its current state.
        if ( !controlPanel.IsOpen () ) {
            controlPanel.fireBtn.interactable = false;
            return;
        }

        if ( Match.GetMatchType () != MatchType.Training ) {
            if ( gameReferee.IsOwnerTurn () ) {
                // SuperPower ammo never enables the fire button here; any other ammo follows
                // whether the current slot is active.
                if ( Revolver.instance.GetCurrentAmmo ().ammoType == AmmoType.SuperPower ) {
                    controlPanel.fireBtn.interactable = false;
                } else {
                    controlPanel.fireBtn.interactable = Revolver.instance.GetCurrentSlot ().Active;
                }
            } else {
                controlPanel.fireBtn.interactable = false;
            }
        }
    }


    public static void PlayWinAnimation () {
        if ( P != null && P.winAnimation != null ) {
            P.winAnimation.Play ( "win" );
        }
    }

    public void MoveLocation () {
        TankController currentTank = GameReferee.P.GetCurrentTank ();

        // A slider value of 0 means no movement. The sign is flipped unless reverseCam is set, so
        // 0.5 moves by -0.5 in the normal view.
        if ( moveSlider.value != 0 && IsCanUse () ) {
            if ( GameManager.P.reverseCam ) {
                currentTank.Move ( moveSlider.value );
            } else {
                currentTank.Move ( -moveSlider.value );
            }
        }
    }    

    public void SetLastFireInfo ( SessionPosition position , string powerValue , string angleValue ) {

        // Fire info follows the same side swap as the player panels.
        if ( !GameManager.P.reverseCam ) {
            if ( position == SessionPosition.Left ) {
                player_left.SetNewFireInfo ( angleValue , powerValue  );
            } else if ( position == SessionPosition.Right ) {
                Player_right.SetNewFireInfo ( angleValue , powerValue );
            }
        } else { 
            if ( position == SessionPosition.Left ) {
                Player_right.SetNewFireInfo ( angleValue , powerValue );
            } else if ( position == SessionPosition.Right ) {
                player_left.SetNewFireInfo ( angleValue , powerValue );
            }
        }
    }

    private bool IsCanUse () {
        return GameManager.P.CanUse () && !FireController.P.IsWorking ();
    }

    public void FastTurnMode ( bool show ) {
        fastTurnScreenEffectAnimator.SetBool ( "show" , show );
    }

    public void Fire () {
        AudioManager.PlayFxClip ( "Fire" , 1f );
        TankController currentTank= GameReferee.P.GetCurrentTank ();

        // Firing needs both a current ammo and an active slot; otherwise only the sound has
        // played.
        if ( Revolver.instance.GetCurrentAmmo () != null && Revolver.instance.GetCurrentSlot ().Active ) {
            Ammo ammo = Revolver.instance.GetCurrentAmmo ();
            AnalyticsManager.DesignEvent ( AnalyticsManager.Event.Action, AnalyticsManager.Event.UseAmmo, ammo.ammoName);
            currentTank.SetGun ( ammo.ammoName );
            FireController.P.Fire ();
            controlPanel.fireBtn.interactable = false;

            // SuperPower ammo uses up one count and leaves the panel open, while other ammo closes
            // the panel outside Training.
            if ( ammo.ammoType == AmmoType.SuperPower ) {
                ammo.UseCount ( 1 );
            } else {
                if ( Match.GetMatchType () != MatchType.Training ) {
                    ActivePanel ( false );
                }
            }
        }
    }

    public UserInfo GetMyUserInfo () {
        // The panel is chosen by the current tank's session position, without the reverseCam swap
        // used elsewhere.
        if ( GameReferee.P.GetCurrentTank ().GetTank ().sessionPosition == SessionPosition.Left ) {
            return player_left;
        } else {
            return Player_right;
        }
    }

    public void ShowLeftProfile () {

    }

    public void ShowRightProfile () {
        ShowOpponentProfile ();
    }

    public void ShowOpponentProfile () {

        // Opponent profiles are shown only outside Training and Offline matches.
        if ( Match.GetMatchType () == MatchType.Training || Match.GetMatchType () == MatchType.Offline ) {
            return;
        }

        // Pins the profile to the top-right corner, 50 units in from each edge.
        RectTransform rectTransform = profile.GetComponent < RectTransform > ();
        rectTransform.anchorMin = new Vector2 ( 1 , 1 );
        rectTransform.anchorMax = new Vector2 ( 1 , 1 );
        rectTransform.pivot = new Vector2 ( 1 , 1 );
        rectTransform.anchoredPosition = new Vector2 ( -50 , -50 );
        profile.gameObject.SetActive ( true );

        // The profile panel opens regardless, but it is filled only when the opponent id is
        // nonzero.
        if ( Match.GetOpponentPlayer ().id != 0 ) {
            profile.ShowUserProfile ( Match.GetOpponentPlayer () );
        }
    }

    public void IsWorking ( bool working ) {
        isWorking = working;
    }

    public void ShowInternetAlert ( string message ) {
        if ( InternetAlert != null ) {
            InternetAlert.gameObject.SetActive ( true );
        }

        Text alertText = InternetAlert.GetComponentInChildren < Text > ();
        if ( alertText != null ) {
            alertText.text = message;
        }
        // The alert hides itself 3 seconds later; each call schedules another hide.
        Invoke ( "HideInternetAlert" , 3 );
    }

    public void HideInternetAlert () {
        if ( InternetAlert != null ) {
            InternetAlert.gameObject.SetActive ( false );
        }
    }

    public void OnChangeCoin () {

    }

    public void Leave () {
        AnalyticsManager.DesignEvent ( AnalyticsManager.Event.Action , AnalyticsManager.Event.LeaveInGame );
        // Logged-in players return to the main menu and others go to AutoLogin, and both paths
        // leave the match first.
        if ( GameNetwork.IsLogin () ) {
            GoToMainMenu ();
        } else {
            Match.Leave ();
            LevelManager.LoadScene ( "AutoLogin" , true, true );
        }
    }

    public void GoToMainMenu () {
        Match.Leave ();
        LevelManager.LoadScene ( "MainMenu" , true, true );
    }

    public void WalkieTalkieState ( bool state ) {
        if ( WalkieTalkie.P != null ) {
            if ( state ) {
                WalkieTalkie.P.Record ();
            } else {
                WalkieTalkie.P.Stop ();
            }
        }
    }

    public void OnChangeTankCoins ( SessionPosition tankPosition ) {
        // On this player's own turn, a coin change rechecks ammo and the fire button; both panels
        // always receive the new values.
        if ( tankPosition == Match.GetMyPositoin () && gameReferee.IsOwnerTurn () ) {
            Revolver.instance.ChekAmmoAvalabel ();
            SetFireButton ();
        }

        player_left.ApplyCoins ( leftCoin , false );
        Player_right.ApplyCoins ( rightCoin , false );

    }

}
