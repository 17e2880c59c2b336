// Stand-in for Unity's UnityEngine.TextMesh: holds its text; draws nothing.
namespace UnityEngine
{
    public class TextMesh : Component
    {
        [SerializeField] string m_Text = "";

        public string text { get => m_Text; set => m_Text = value; }
    }
}
