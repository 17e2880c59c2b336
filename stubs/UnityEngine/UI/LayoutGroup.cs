// Stand-in for Unity's UnityEngine.UI.LayoutGroup: holds its layout values; lays nothing out.

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UnityEngine.EventSystems.UIBehaviour
    {
    }
}
