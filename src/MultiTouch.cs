/*
 * Tracks the first two touches by finger id and exposes their state as per-frame flags and
 * positions through a static reference. Awake publishes the component as P, and Update rebuilds
 * every flag from Input touches each frame, so readers see values for the current frame only.
 */
using UnityEngine;

public class MultiTouch : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the last instance that woke; other code reaches the touch state only through
    /// this field.
    /// </summary>
    public static MultiTouch P;

    public bool touch_0_down { get; private set; }
    public bool touch_0_up {get;private set;}
    public bool touch_1_down {get;private set;}
    public bool touch_1_up {get;private set;}
    
    public bool touch_0 {get;private set;}
    public bool touch_1 {get;private set;}
    
    public Vector3 touch_0_pos {get;private set;}
    public Vector3 touch_1_pos {get;private set;}

    void Awake()
    {
        P = this;
    }

    // Update is called once per frame
    void Update()
    {
        MultiTouchProcess();
    }

    /// <summary>
    /// All six flags are cleared first so that a finger absent this frame reads false; positions
    /// are not cleared and keep the last value seen. Only finger ids 0 and 1 are tracked, and any
    /// further touches are ignored.
    /// </summary>
    void MultiTouchProcess()
    {
        touch_0_down = false;
touch_0_up = false;
touch_1_down = false;
        touch_1_up = false;
        
touch_0 = false;
        touch_1 = false;
        for (var i = 0; i < Input.touchCount; ++i)
        {

            Touch touch = Input.GetTouch(i);
            if ( touch.phase == TouchPhase.Began)
            {
                if (touch.fingerId == 0)
                {
                    touch_0_down = true;
                    touch_0_pos = touch.position;
                }
                if (touch.fingerId == 1)
                {
                    touch_1_down = true;
                    touch_1_pos = touch.position;
                }
            }

            // Moved and Stationary both count as held; in its Began frame a touch sets only the
            // down flag, not touch_0 or touch_1.
            if (touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Moved)
            {
                if (touch.fingerId == 0)
                {
                    touch_0 = true;
                    touch_0_pos = touch.position;
                }
                if (touch.fingerId == 1)
                {
                    touch_1 = true;
                    touch_1_pos = touch.position;
                }
            }
            // Ended and Canceled both raise the up flag and leave the stored position untouched.
            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                if (touch.fingerId == 0)
                {
                    touch_0_up = true;
                }
                if (touch.fingerId == 1)
                {
                    touch_1_up = true;
                }
            }

        }
    }
}
