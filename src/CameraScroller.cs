/*
 * Lets the view be dragged sideways with the right mouse button by moving a CameraPoint handed to
 * GameCamera, then lets it coast after release.
 */
using UnityEngine;

public class CameraScroller : MonoBehaviour {
    public CameraPoint cp;
    bool dragging = false;
    Vector3 firstTouch, firstPos;

    Vector3 velosity;
    Vector3 velosityLPos;

	void Start () {
	
	}
	
	void Update () {
        if(Input.GetKeyDown(KeyCode.Mouse1)) {
            firstTouch = Input.mousePosition;
        }

        if(Input.GetKey(KeyCode.Mouse1)) {
            if(!FireController.P.IsWorking()) {
                // The first drag frame snaps the point to the camera, copies its orthographic size
                // as fov and applies it at speed 100.
                if(!dragging) {
                    cp.transform.position = GameCamera.P.transform.position;
                    firstPos = cp.transform.position;

                    cp.SetFov(GameCamera.P.mainCam.orthographicSize);

                    cp.Set(100f);
                }
                dragging = true;
                if(dragging) {
                    Vector3 size = GameCamera.P.GetCameraSize();

                    velosity = cp.transform.position - velosityLPos;
                    velosityLPos = cp.transform.position;

                    Vector2 drag = Input.mousePosition - firstTouch;
                    // Dragging half the screen width moves the point half the camera width the
                    // opposite way; after release the last frame's movement keeps being applied,
                    // decaying toward zero.
                    cp.transform.position = firstPos - new Vector3(drag.x / Screen.width * size.x, 0f, 0f);
                }
            }
        } else {
            dragging = false;
            cp.transform.position += new Vector3(velosity.x, 0f, 0f);
            velosity = Vector3.Lerp(velosity, Vector3.zero, Time.deltaTime*4f);
        }
	}
}
