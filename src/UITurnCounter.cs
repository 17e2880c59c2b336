/*
 * Drives a turn banner: ShowYourTurn raises the Animator's "Show" flag, puts the fast or normal
 * sprite on both images, and writes the turns-left text, while HideYourTurn lowers the flag.
 */
using UnityEngine;
using TMPro;

public class UITurnCounter : MonoBehaviour
{
	Animator animator;
	
    public TextMeshProUGUI turnCountText;

    public UnityEngine.UI.Image renderer1;
    public UnityEngine.UI.Image renderer2;

    public Sprite normalModeSprite;
    public Sprite fastModeSprite;

    void Awake()
    {
    	// Stays null without an Animator, which both banner methods check before use.
    	animator = GetComponent<Animator>();
    }
	
	public void ShowYourTurn()
	{
		// shows the your turn banner
		if( animator != null )
		animator.SetBool("Show", true);

        // Halves the referee count rounding up, e.g. 5 gives 3 and 4 gives 2.
        int leftTurns = ( GameReferee.GetLeftTurn() + 1 ) / 2;

        if ( GameReferee.P.IsFastTurnMode () ) {
            renderer1.sprite = renderer2.sprite = fastModeSprite;
        } else {
            renderer1.sprite = renderer2.sprite = normalModeSprite;
        }

        string turnsText = "";
        // Raw counts 1 and 2 both reach here; 0 shows "0 Turns left".
        if ( leftTurns == 1 )
        {
            turnsText = "Last turn";
        }
        else
        {
            turnsText = leftTurns.ToString() + " Turns left";
        }

        turnCountText.text = turnsText;
	}
	
	public void HideYourTurn()
	{
		// hides the your turn banner
		if( animator != null )
		animator.SetBool("Show", false);
	}
}
