using UnityEngine;

/// <summary>
/// The level's own places and prefabs, set in the scene: each side's tank move limits, the span
/// each side's balloon targets, the helicopter's sky path and the prefabs spawned during a match.
/// P holds the latest instance, which Awake overwrites in each loaded level.
/// </summary>
public class GameResourceManager : MonoBehaviour
{
    public static GameResourceManager P;

    /// <summary>
    /// The x of these points bounds where the left tank may drive (TankController.MoveTo_xPos).
    /// </summary>
    public Transform tankMoveLeft_LimLeft;
    public Transform tankMoveLeft_LimRight;

    /// <summary>
    /// The x of these points bounds where the right tank may drive.
    /// </summary>
    public Transform tankMoveRight_LimLeft;
    public Transform tankMoveRight_LimRight;

    /// <summary>
    /// A balloon on the left side flies to a point between baloon_l_l and baloon_l_r; on the right
    /// side between baloon_r_l and baloon_r_r.
    /// </summary>
    public Transform baloon_l_l;
    public Transform baloon_l_r;
    public Transform baloon_r_l;
    public Transform baloon_r_r;

    /// <summary>
    /// The path the gift helicopter flies along.
    /// </summary>
    public PatchCurve skyWay_1;

    /// <summary>
    /// Coin dropped by banks and the helicopter; it needs GCoin, PointPhysics and an Animator.
    /// </summary>
    public GameObject gCoinPerfab;

    /// <summary>
    /// Shield made when a tank without one is shielded; it needs TankShield.
    /// </summary>
    public GameObject perfab_TankShield;

    void Awake()
    {
        P = this;
    }
}
