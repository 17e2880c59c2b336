// Stand-in for Unity's UnityEngine.GUISkin: an asset that holds nothing the game reads.
namespace UnityEngine
{
    public class GUISkin : ScriptableObject
    {
    }
}
