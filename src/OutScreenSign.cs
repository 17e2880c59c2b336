/*
 * Shows an arrow when this object is outside the main camera's screen rectangle and hides it when
 * inside. The arrow points toward the object from the nearest screen edge. Its scale grows with
 * the world distance between the object and that edge point.
 */
using UnityEngine;

public class OutScreenSign : MonoBehaviour
{

    public Transform arrow;
    public Renderer arrow_renderer;
    Vector3 screenPos;
    float max;
    // Use this for initialization
    void Start()
    {

        

    }

    // Update is called once per frame
    void Update()
    {
        screenPos = GameCamera.P.mainCam.WorldToScreenPoint(transform.position);
        if (screenPos.x >= 0 && screenPos.x <= Screen.width && screenPos.y >= 0 && screenPos.y <= Screen.height)
        {
            arrow_renderer.enabled = false;
        }
        else
        {
            arrow_renderer.enabled = true;
            Vector3 limitedScreenPos = new Vector3();
            limitedScreenPos.x = Mathf.Clamp(screenPos.x, 0, Screen.width);
            limitedScreenPos.y = Mathf.Clamp(screenPos.y, 0, Screen.height);
            // Atan2(dx, dy) measures the angle from screen up. For an object right of the screen,
            // dx > 0 and dy = 0, giving π/2 and a z rotation of -90°.
            float rad = Mathf.Atan2(screenPos.x - limitedScreenPos.x, screenPos.y - limitedScreenPos.y);
            arrow.localEulerAngles = new Vector3(0, 0, -rad * Mathf.Rad2Deg);
            // Scale is 0.02 per world unit, clamped to [0.4, 1]: 20 units gives 0.4 and 50 or more
            // gives 1.
            arrow.localScale = Vector3.one * Mathf.Clamp(Vector2.Distance(transform.position, GameCamera.P.mainCam.ScreenToWorldPoint(limitedScreenPos)) * 0.02f, 0.4f, 1);
        }
    }
}
