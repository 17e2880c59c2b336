// Stand-in for TextMesh Pro's TMPro.TMP_Text, TextMeshProUGUI and TextMeshPro: hold their text and style; draw nothing.
namespace TMPro
{
    public abstract class TMP_Text : UnityEngine.UI.MaskableGraphic
    {
        [UnityEngine.SerializeField] protected string m_text = "";
        [UnityEngine.SerializeField] protected float m_fontSize = 36f;
        [UnityEngine.SerializeField] protected bool m_isRichText = true;
        [UnityEngine.SerializeField] protected UnityEngine.Material m_sharedMaterial;
        UnityEngine.Material m_fontMaterial;

        public virtual string text { get => m_text; set => m_text = value ?? ""; }
        public bool richText { get => m_isRichText; set => m_isRichText = value; }

        public void SetText(string sourceText) => text = sourceText;

        /// The shared font material (made blank on first use).
        public UnityEngine.Material fontSharedMaterial
        {
            get => m_sharedMaterial ??= new UnityEngine.Material((UnityEngine.Shader)null);
            set { m_sharedMaterial = value; m_fontMaterial = null; }
        }

        /// This text's own copy of the font material, made on first use.
        public UnityEngine.Material fontMaterial
        {
            get => m_fontMaterial ??= new UnityEngine.Material(fontSharedMaterial);
            set => m_fontMaterial = value;
        }

        /// An estimate of the laid-out width: half the font size per visible character of the longest line.
        public float preferredWidth
        {
            get
            {
                string plain = m_isRichText ? System.Text.RegularExpressions.Regex.Replace(m_text, "<[^>]*>", "") : m_text;
                int longest = 0;
                foreach (string line in plain.Split('\n')) longest = System.Math.Max(longest, line.Length);
                return longest * m_fontSize * 0.5f;
            }
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }
}
