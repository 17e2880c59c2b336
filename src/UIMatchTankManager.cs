/*
 * Stages the two tanks for a match presentation. The local player's tank spawns at leftSpawn and
 * the opponent's at rightSpawn, and each enters by having its xTimePos set to ±35 and then ±13 a
 * moment later. Two cameras can render either side into a new RenderTexture, and DeltaMoveForward
 * moves both tanks toward each other by the same amount.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIMatchTankManager : MonoBehaviour {

    public static UIMatchTankManager p;

    public Transform leftSpawn;
    public Transform rightSpawn;

    public Camera leftCamera;
    public Camera rightCamera;

    private TankController rightTank;
    private TankController myTankController;

    void Awake () {
        p = this;
    }

    void Start () {
        
    }

    public void MatchTank ( TankData targetTank ) {
        Debug.Log("<<<MatchTank>>>");
        StartCoroutine ( ShowRightTank ( targetTank ) );
    }

    public void GoToNear () {
        
    }

    private void CustomStart () {
        StartCoroutine ( ShowMyTank () );
    }

    public void ShowTank ( Positoin position ) {
        // Passes an empty TankData; for the right side, that data's id selects the prefab.
        ShowTank ( new TankData () , position );
    }

    public void ShowTank ( TankData tankData , Positoin position ) {

        switch ( position ) {
            case Positoin.Left:
                StartCoroutine ( ShowMyTank () );
                break;
            case Positoin.Right:
                StartCoroutine ( ShowRightTank ( tankData ) );
                break;
        }
    }

    /// <summary>
    /// Spawns the player's tank, loads its own properties, sets its speed to 20 and slides it from
    /// -35 to -13 after 0.2 seconds.
    /// </summary>
    public IEnumerator ShowMyTank () {
        GameObject myTank = TankManager.instance.GetMyTank ();

        GameObject go = Instantiate ( myTank , leftSpawn.position , Quaternion.identity );
        TankProperties tankP = go.GetComponent<TankProperties> ();
        Tank tank = tankP.tank;
        TankController tankC = tankP.tankController;
        myTankController = tankC;
        tankP.LoadProperties ();
        tankC.moveSpeed = 20 ;
        tank.sessionPosition = SessionPosition.Left;
        tankC.xTimePos = -35 ;
        yield return new WaitForSeconds ( 0.2f );
        tankC.xTimePos = -13 ;
    }

    public RenderTexture GetRenderTexture ( Vector2 resolution , Positoin position ) {
        return GetRenderTexture ( ( int ) resolution.x , ( int ) resolution.y , position );
    }

    /// <summary>
    /// Only the camera for the given side renders into the new texture, and that camera stays
    /// enabled with the texture as its target.
    /// </summary>
    public RenderTexture GetRenderTexture ( int width , int height , Positoin position ) {
        RenderTexture rt = new RenderTexture ( width , height , 0 );
        rt.hideFlags = HideFlags.DontUnloadUnusedAsset;

        if ( position == Positoin.Left ) {
            leftCamera.enabled = true;
            leftCamera.targetTexture = rt;
            leftCamera.Render ();
        }

        if ( position == Positoin.Right ) {
            rightCamera.enabled = true;
            rightCamera.targetTexture = rt;
            rightCamera.Render ();
        }

        return rt;
    }

    public enum Positoin {
        Left , Right
    }

    public IEnumerator ShowRightTank ( TankData tankData ) {

        // The opponent appears 0.3 seconds after the call, after which it gets its TankData, speed
        // 20 and an entry from 35 to 13.
        yield return new WaitForSeconds ( 0.3f );

        GameObject go = Instantiate ( TankManager.GetTankPrefabById ( tankData.id ), rightSpawn.position , Quaternion.identity );
        TankProperties tankP = go.GetComponent<TankProperties> ();
        tankP.SetTankData ( tankData );
        TankController tankC = tankP.tankController;
        rightTank = tankC;
        tankC.moveSpeed = 20 ;
        tankP.tank.sessionPosition = SessionPosition.Right;
        tankC.xTimePos = 35 ;
        yield return new WaitForSeconds ( 0.2f );
        tankC.xTimePos = 13 ;

        // In Training, a child named trainer on the opponent tank is shown if it exists.
        if ( (Match.GetMatchType () == MatchType.Training) && rightTank.transform.Find ( "trainer" ) ) {
            rightTank.transform.Find ( "trainer" ).gameObject.SetActive ( true );
        }
    }

    public void DeltaMoveForward ( float value , float speed ) {
        if ( myTankController ) {
            myTankController.moveSpeed = speed;
            // The compound assignment both updates xTimePos and passes the new value, so a value
            // of 2 takes the left tank from -13 to -11 and the right tank from 13 to 11.
            myTankController.MoveTo_xPos ( myTankController.xTimePos += value );
        }

        if ( rightTank ) {
            rightTank.moveSpeed = speed;
            rightTank.MoveTo_xPos ( rightTank.xTimePos -= value );
        }
    }
}
