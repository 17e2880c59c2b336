/*
 * Keeps its GameObject alive across scene loads from Awake onward.
 */
using UnityEngine;

public class SetDontDestroy : MonoBehaviour
{

	void Awake ()
    {
        DontDestroyOnLoad(gameObject);
	}
	
}
