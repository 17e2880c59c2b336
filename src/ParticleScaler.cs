using UnityEngine;

public class ParticleScaler : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
      
    }

    // Update is called once per frame
    void Update()
    {
     
    }
    public void OnWillRenderObject()
    {
        // A negative lossy x scale means a parent mirrors this object.
        if (transform.lossyScale.x < 0)
        { //if <0 then it is mirroring
            // Flips local x against the mirroring and scales x and y by 5, once: the object is no
            // longer mirrored afterwards.
            transform.localScale = new Vector3(transform.localScale.x * -5, transform.localScale.y * 5, transform.localScale.z);
        }
    }
}
