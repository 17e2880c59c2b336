/*
 * Holds two Transform references, a and b; Update's body is empty.
 */
using UnityEngine;

public class Ruller : MonoBehaviour
{
    public Transform a;
    public Transform b;
    void Update()
    {

    }
}
