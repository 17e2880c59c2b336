/*
 * Plays the show animation and snaps the obstacle onto the main path at its x.
 */
using UnityEngine;

public class TankObstacle : MonoBehaviour
{
    public void Show()
    {
        GetComponent<Animator>().Play("Show");
    }

    public void Refresh()
    {
        transform.position = GameManager.P.mainWay.TimeToPos(GameManager.P.mainWay.Pos_ToTime3D_BY_X(transform.position.x));
    }

}
