/*
 * At startup it reads ShareResource.instance, sets the screen sleep timeout to never, calls
 * InitOneSignal and then yields once.
 */
using UnityEngine;
using System.Collections;

public class IntroProcess : MonoBehaviour
{
    public float dpi = 250;


    [Range(30, 100)]
    public int resulation = 80;
    public SString aa;
    // Use this for initialization
    IEnumerator Start()
    {
        var share = ShareResource.instance;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        InitOneSignal();
        yield return true;
    }
   
    void InitOneSignal()
	{

	}
}
