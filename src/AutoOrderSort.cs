/*
 * Sets the renderer's sorting order from world z, 20 orders per unit, plus offset; in the editor
 * it refreshes every frame, in play mode only on enable and Start before disabling itself.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AutoOrderSort : MonoBehaviour {
    public int offset;
    public bool useZ = true;
    Renderer rendererTemp;
    int order;

    void OnEnable() {
        Refresh();
    }

    void Awake() {
        rendererTemp = transform.GetComponent<Renderer>();
    }

    void Start() {
        Refresh();
        if(Application.isPlaying) {
            this.enabled = false;
        }
    }

    void Update() {
        Refresh();
    }


    void Refresh() {
        if(useZ) {
            if(Application.isPlaying) {
                // Example: z = 1.26 gives (int)25.2 = 25, so order -25 + offset, or +25 when the
                // camera is reversed.
                order = ((GameManager.P != null && GameManager.P.reverseCam) ? 1 : -1) * (int)(transform.position.z * 20f) + offset;
            } else {
                order = -(int)(transform.position.z * 20f) + offset;
            }
        } else {
            order = offset;
        }
        if(rendererTemp != null) {
            rendererTemp.sortingOrder = order;
        }
    }
}
