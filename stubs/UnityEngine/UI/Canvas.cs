// Stand-in for Unity's UnityEngine.Canvas: holds its values; draws nothing.

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
    }
}
