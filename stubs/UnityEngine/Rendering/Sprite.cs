// Stand-in for Unity's UnityEngine.Sprite: holds its texture and rect.
namespace UnityEngine
{
    public class Sprite : Object
    {
        [SerializeField] Texture2D m_Texture;
        [SerializeField] Rect m_Rect;

        /// A sprite showing the rect of texture (the pivot is not kept).
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { m_Texture = texture, m_Rect = rect, name = texture != null ? texture.name : "" };

        public Texture2D texture => m_Texture;
        public Rect rect => m_Rect;
    }
}
