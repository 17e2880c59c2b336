using UnityEngine;

/// <summary>
/// The canvas raycaster that AlphaCheck adds: with SelectiveMode only graphics that carry an
/// AlphaCheck are tested against their alpha. Pointer raycasts are the engine's, and the stand-in
/// engine has no pointer input, so here it only holds the mode.
/// </summary>
public class AlphaRaycaster : MonoBehaviour
{
    public bool SelectiveMode;
}
