using UnityEngine;

/// <summary>
/// Marker only: PatchCurve reads its position, so the component disables itself after start.
/// </summary>
public class PatchNode : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        this.enabled = false;
    }

}
