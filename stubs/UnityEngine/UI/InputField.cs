// Stand-in for Unity's UnityEngine.UI.InputField: holds its text; draws nothing.
namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [SerializeField] protected string m_Text = "";

        public string text { get => m_Text; set => m_Text = value ?? ""; }
    }
}
