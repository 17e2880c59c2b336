using UnityEngine;

public class ParallaxZoom : MonoBehaviour
{
    public float v = 1;
    Vector3 firsScale;
    public float m = 1;
    // Use this for initialization
    void Start()
    {
      firsScale=  transform.localScale;
    }

    // Update is called once per frame
    void LateUpdate()
    {
        // Scales relative to the scale at start by fov^m * v * 0.1. With m = 1 and v = 1, an fov
        // of 10 keeps the original size.
        transform.localScale = firsScale*(Mathf.Pow(GameCamera.P.GetFov(), m)* v *0.1f);
    }
}
