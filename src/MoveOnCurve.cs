using UnityEngine;

public class MoveOnCurve : MonoBehaviour
{
    public PatchCurve way;

    float time;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Curve time moves at three units per second and is never clamped or reset.
        time += Time.deltaTime * 3;
        transform.position = way.TimeToPos(time);

    }
}
