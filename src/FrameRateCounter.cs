using UnityEngine;

/// <summary>
/// Holds no logic; both of its methods are empty.
/// </summary>
public class FrameRateCounter : MonoBehaviour
{
    
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
