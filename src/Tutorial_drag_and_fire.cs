/*
 * Drives one tank's power and barrel angle from the x positions of two UI transforms each frame,
 * and turns its own object off when any scene loads. Start picks the left or right tank from
 * GameReferee according to tankPosition.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Tutorial_drag_and_fire : MonoBehaviour
{
    public SessionPosition tankPosition;
    private Tank tank;

    public RectTransform power_transform;
    public RectTransform angle_transform;
    public bool changeShootingCurve;

    /// <summary>
    /// Runs once, so the tank chosen here is kept for the object's lifetime.
    /// </summary>
    void Start()
    {
        if (tankPosition == SessionPosition.Left)
            tank = GameReferee.P.GetLeftTank().GetTank();
        else
            tank = GameReferee.P.GetRightTank().GetTank();
    }
    private void OnEnable()
    {
        SceneManager.sceneLoaded += SceneManager_sceneLoaded;
    }

    private void OnDisable()
    {
        SceneManager.sceneLoaded -= SceneManager_sceneLoaded;
    }

    private void SceneManager_sceneLoaded(Scene arg0, LoadSceneMode arg1)
    {
        gameObject.SetActive(false);
    }

    void LateUpdate()
    {
        if (changeShootingCurve)
        {
            if (tank)
            {
                // The tank's timer is advanced before both setters, and each receives the same
                // updated value.
                tank.enterpolateTimerSource += Time.deltaTime;
                tank.controller.SetPower(power_transform.localPosition.x, tank.enterpolateTimerSource);
                tank.controller.SetTubeAngle(angle_transform.localPosition.x, tank.enterpolateTimerSource, true);
            }
        }
    }
}
