using UnityEngine;

public class CameraPoint : MonoBehaviour {

    public Camera fakeCam;
    public bool autoSet = false;
    public float speed = 0;
	// Use this for initialization
	void Start () {
        // If set automatically, this must be applied before the game starts. The camera may take
        // its point at any moment.
        if(autoSet){//eğer oto set edilirse muhakkak oyun başlamadan başarılması gerek her an olabilir ayarlama
            GameCamera.P.SetCameraPoint(this);
        }
	
	}


    public void Set(float speed){
        this.speed = speed;
        GameCamera.P.SetCameraPoint(this);
    }

    public void Set() {
        Set(speed);
    }

    public Vector3 GetPosition(){
        return transform.position;
    }

    public Quaternion GetRotation(){
        return transform.rotation;
    }

    public float GetFov(){
        return fakeCam.fieldOfView;
    }

    public void SetFov(float fov) {
        fakeCam.fieldOfView = fov;
    }
}
