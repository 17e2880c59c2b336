// Stand-in for Unity's UnityEngine.UI.CanvasScaler: holds its scaling values.

namespace UnityEngine.UI
{
    public class CanvasScaler : UnityEngine.EventSystems.UIBehaviour
    {
    }
}
