// Stand-in for Unity's UnityEngine.Sprite: holds its texture and rect.
namespace UnityEngine
{
    public class Sprite : Object
    {
        [SerializeField] Texture2D m_Texture;
        [SerializeField] Rect m_Rect;

        public Texture2D texture => m_Texture;
        public Rect rect => m_Rect;
    }
}
