using UnityEngine;
using UnityEngine.UI;

public class HUD : MonoBehaviour
{
    public RectTransform Revolver;
    Vector3 RevolverAngle;
    Vector3 EndRotate;

    // Start is called before the first frame update
    void Start()
    {
        RevolverAngle = Revolver.eulerAngles;
    }

    // Update is called once per frame
    void Update()
    {
        // Applies last frame's angle, then eases toward EndRotate by a deltaTime fraction each
        // frame.
        Revolver.eulerAngles = RevolverAngle;
        RevolverAngle = Vector3.Lerp(RevolverAngle, EndRotate, Time.deltaTime);
    }

    public void DragRevolver()
    {
        
    }


    public void Revolver_BeginDrag()
    {
        RevolverAngle = Revolver.eulerAngles;
        EndRotate = RevolverAngle;
        // EndRotate.z is the nearest 45° step; a start angle of 100° gives round(2.22) * 45 = 90.
        EndRotate.z = Mathf.Round(RevolverAngle.z / 45f) * 45f;
    }

    public void Revolver_Drag()
    {
        RevolverAngle.z -= Input.GetAxis("Mouse X") * 20;
    }

    public void Revolver_EndDrag()
    {
      
    }
}
