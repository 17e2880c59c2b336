/*
 * Moves three camera target points so the game camera can follow a fired bullet, a tank, or the
 * player's drag and pinch. FallowBullet and FallowTank store a target, and Update then eases the
 * matching point toward it each frame, the bullet first and then the tank. FallowMouseScroll turns
 * mouse or touch input into horizontal panning, adds momentum after release, and handles
 * two-finger zoom. Each routine pins the point's height to GameManager's lower limit plus half the
 * camera height, so only x and the field of view vary.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the most recently awakened instance, and other code reaches the manager
    /// through it.
    /// </summary>
    public static CameraManager P;

    public CameraPoint cameraBulletFallower;

    public CameraPoint cameraTankFallower;

    public CameraPoint cpScroll;

    /// <summary>
    /// Indices passed to Input.GetTouch for the first and second finger; -1 means no finger is
    /// assigned.
    /// </summary>
    private int fingerId1 = -1, fingerId2 = -1;

    private Vector3 firstTouch;
    private Vector3 firstPos;
    /// <summary>
    /// velosity is the point's change in position between held frames, and it is replayed as
    /// momentum after release; velosityLPos is the previous position used to compute it.
    /// </summary>
    private Vector3 velosity;
    private Vector3 velosityLPos;

    private bool isScrolling = false;

    private bool isPinching = false;
    /// <summary>
    /// Pinch start values: the finger distance as a fraction of screen width, and the field of view
    /// at that moment.
    /// </summary>
    private float first2TouchDistance = 0;
    private float firstfov = 0;

    private BulletBase _fallowBullet = null;
    private Tank _fallowTank = null;

    private void Awake()
    {
        P = this;
    }

    private void Start()
    {
    }

    private void Update()
    {
        if (_fallowBullet != null)
        {
            FallowBulletProcess();
        }
        if (_fallowTank != null)
        {
            FallowTankProcess();
        }
    }

    private void FallowBulletProcess()
    {
        Vector3 camSize = GameCamera.P.GetCameraSize();

        Vector3 fallowPos = cameraBulletFallower.transform.position;
        Vector3 bulletPos = _fallowBullet.GetPosition();

        // Lerp with factor deltaTime*6 closes that fraction of the gap each frame, so the camera
        // trails the bullet instead of snapping to it.
        fallowPos.x = Mathf.Lerp(fallowPos.x, bulletPos.x, Time.deltaTime * 6);
        // Zoom grows with the bullet's height above the lower limit. At 20 units up the value is
        // 11; at 50 up it is 27.5, which the clamp to 7..20 cuts to 20.
        float fov = (bulletPos.y - GameManager.P.downLimitTransform.position.y) * 0.55f;

        fov = Mathf.Clamp(fov, 7, 20);

        cameraBulletFallower.SetFov(Mathf.Lerp(cameraBulletFallower.GetFov(), fov, Time.deltaTime * 6));
        fallowPos.y = GameManager.P.downLimitTransform.position.y + camSize.y * 0.5f;
        cameraBulletFallower.transform.position = fallowPos;
    }

    private void FallowTankProcess()
    {
        Vector3 camSize = GameCamera.P.GetCameraSize();

        Vector3 fallowPos = cameraTankFallower.transform.position;
        Vector3 tankPos = _fallowTank.GetPosition();

        Vector3 tankCamSize = GameCamera.P.GetCameraSize();

        // Shifts the target by a fifth of the camera width: to the right of a Left-side tank, and
        // to the left otherwise.
        tankPos.x += _fallowTank.sessionPosition == SessionPosition.Left ? tankCamSize.x * 0.2f : -tankCamSize.x * 0.2f;
        tankPos.y += tankCamSize.y * 0.1f;

        fallowPos.x = Mathf.Lerp(fallowPos.x, tankPos.x, Time.deltaTime * 6);

        fallowPos.y = GameManager.P.downLimitTransform.position.y + camSize.y * 0.5f;
        cameraTankFallower.transform.position = fallowPos;
    }

    private void FallowMouseScroll()
    {
        Vector3 camSize = GameCamera.P.GetCameraSize();

        Vector3 fallowPos = cpScroll.transform.position;

        bool down = false, keep = false;

        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch t = Input.GetTouch(i);
            // A new touch takes the first slot only while that slot is free; otherwise it may take
            // the second slot. An ended or cancelled touch clears the slot it is checked against.
            if (t.phase == TouchPhase.Began && fingerId1 == -1)
            {
                fingerId1 = i;
            }
            else
            {
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
                {
                    fingerId1 = -1;
                }

                if (t.phase == TouchPhase.Began && fingerId2 == -1)
                {
                    fingerId2 = i;
                }
                else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
                {
                    fingerId2 = -1;
                }
            }
        }

        int tCount = Input.touchCount;

        down = Input.GetKeyDown(KeyCode.Mouse0);
        keep = Input.GetKey(KeyCode.Mouse0);

        Vector3 pos;

        // While any touch is active the first finger's position is used, and otherwise the mouse
        // position, so one path serves both inputs.
        if (tCount > 0)
        {
            pos = Input.GetTouch(fingerId1).position;
        }
        else
        {
            pos = Input.mousePosition;
        }
        if (down)
        {
            firstTouch = pos;
        }
        if (keep)
        {
            // Dragging is ignored while FireController reports that it is working.
            if (!FireController.P.IsWorking())
            {
                // On the first held frame the point starts from the live camera position and
                // orthographic size, so scrolling begins where the view already is.
                if (!isScrolling)
                {
                    fallowPos = GameCamera.P.transform.position;
                    firstPos = fallowPos;
                    cpScroll.SetFov(GameCamera.P.mainCam.orthographicSize);
                    cpScroll.Set(12);
                }
                isScrolling = true;

                if (isScrolling)
                {
                    velosity = fallowPos - velosityLPos;

                    velosityLPos = fallowPos;

                    Vector2 dist = pos - firstTouch;
                    // Screen drag is scaled to world units. Dragging 540 px on a 1080 px wide
                    // screen, with a camera width of 20, moves the point 10 units in the opposite
                    // direction.
                    fallowPos = firstPos - new Vector3(dist.x / Screen.width * camSize.x, 0, 0);
                }
            }
        }
        else
        {
            isScrolling = false;

            // After release the last per-frame movement keeps being applied and decays toward zero
            // with factor deltaTime*4, so the camera glides to a stop.
            fallowPos += new Vector3(velosity.x, 0f, 0f);
            velosity = Vector3.Lerp(velosity, Vector3.zero, Time.deltaTime * 4);
        }

        if (tCount >= 2)
        {
            pos = Input.GetTouch(fingerId1).position;
            Vector3 pos2 = Input.GetTouch(fingerId2).position;

            if (!isPinching)
            {
                first2TouchDistance = Vector3.Distance(pos, pos2) / Screen.width;
                firstfov = cpScroll.GetFov();
                isPinching = true;
            }

            // Spreading the fingers lowers the value. A start at 0.3 of screen width that spreads
            // to 0.5 subtracts 2 from the starting value, and the result is then clamped to 5..14.
            cpScroll.SetFov(Mathf.Clamp(firstfov + (first2TouchDistance - Vector3.Distance(pos, pos2) / Screen.width) * 10, 5, 14));
        }
        else
        {
            isPinching = false;
        }

        fallowPos.y = GameManager.P.downLimitTransform.position.y + camSize.y * 0.5f;
        cpScroll.transform.position = fallowPos;
    }

    public void FallowBullet(BulletBase bullet)
    {
        _fallowBullet = bullet;
        // Starts the follower at the main camera's x so the first eased frames move from the
        // current view.
        cameraBulletFallower.transform.position = new Vector3(GameCamera.P.mainCam.transform.position.x, cameraBulletFallower.transform.position.y, cameraBulletFallower.transform.position.z);
    }

    public void FallowTank(Tank tank)
    {
        _fallowTank = tank;
    }
}
