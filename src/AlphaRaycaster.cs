using UnityEngine;

/// <summary>
/// The canvas raycaster that AlphaCheck adds: with SelectiveMode only graphics that carry an
/// AlphaCheck are tested against their alpha.
/// </summary>
public class AlphaRaycaster : MonoBehaviour
{
    public bool SelectiveMode;
}
