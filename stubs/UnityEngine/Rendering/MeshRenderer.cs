// Stand-in for Unity's UnityEngine.MeshRenderer: a renderer that draws nothing.
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
