/*
 * Moves the current tank sideways while a direction button is held. MoveLeft, MoveRight and Stop
 * only set state. Update moves the tank only while a touch is active, state is non-zero and
 * IsCanUse passes. Once the touch ends, it clears the state and centres both handles.
 */
using UnityEngine;

public class MoveLocation : MonoBehaviour {
    public static MoveLocation P;
    public bool isWorking;
    public Transform handle_right, handle_left;
	void Awake(){
        P = this;
    }
    /// <summary>
    /// Set to -1 for left, 0 for idle and 1 for right.
    /// </summary>
    int state = 0;
    //------------------ //
    void Start () {
		
	}
	void Update () {

        TankController tController = GameReferee.P.GetCurrentTank();

        if(IsCanUse())
        {
            if (MultiTouch.P.touch_0 || MultiTouch.P.touch_0_down)
            {
                if (state != 0)
                {
                    isWorking = true;
                    // With no fuel the tank does not move, but isWorking stays true and the early
                    // return keeps the handles where they were.
                    if (tController.GetTank().fuelTanker > 0)
                    {
                        if (state == 1)
                        {
                            // At 10 units per second, one frame at 60 fps moves the tank about
                            // 0.17 units.
                            tController.MoveTo_xPos(tController.GetTank().GetXPos() + Time.deltaTime * 10);
                            handle_right.localPosition = new Vector3(1, 0, 0);
                            handle_left.localPosition = new Vector3(1, 0, 0);
                        }
                        else
                        {
                            tController.MoveTo_xPos(tController.GetTank().GetXPos() - Time.deltaTime * 10);
                            handle_right.localPosition = new Vector3(-1, 0, 0);
                            handle_left.localPosition = new Vector3(-1, 0, 0);
                        }
                    }
                    // Returning here skips the reset below, so the direction lasts as long as the
                    // touch is held.
                    return;
                }
            }
        }
        

        // Releasing the touch clears state, so the next move needs a button press again.
        if (!MultiTouch.P.touch_0) {
            handle_right.localPosition = new Vector3(0, 0, 0);
            handle_left.localPosition = new Vector3(0, 0, 0);
            isWorking = false;
            state = 0;
        }
	}


    public void MoveLeft()
    {
        state = -1;
    }
    public void MoveRight()
    {
        state = 1;
    }

    public void Stop()
    {
        state = 0;
    }

    public bool IsWorking()
    {
        return isWorking;
    }

    bool IsCanUse()
    {
        // Movement is blocked whenever GameManager disallows use or FireController is working.
        return GameManager.P.CanUse() && !FireController.P.IsWorking();
    }
}
