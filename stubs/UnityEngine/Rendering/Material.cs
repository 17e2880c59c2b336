// Stand-in for Unity's UnityEngine.Material: keeps its shader, properties and keywords; renders nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        /// <summary>
        /// Unity's color and mainTexture use the shader's [MainColor] and [MainTexture] properties
        /// and fall back to _Color and _MainTex; this stub always uses those two fallback names.
        /// </summary>
        static readonly int MainTex = Shader.PropertyToID("_MainTex");
        static readonly int ColorId = Shader.PropertyToID("_Color");

        [SerializeField] Shader m_Shader;
        Dictionary<int, object> m_Values = new Dictionary<int, object>();
        HashSet<string> m_Keywords = new HashSet<string>();

        /// A blank material (the loader's placeholder).
        public Material() { }

        public Material(Shader shader) { m_Shader = shader; }

        public Material(Material source)
        {
            m_Shader = source.m_Shader;
            name = source.name;
            m_Values = new Dictionary<int, object>(source.m_Values);
            m_Keywords = new HashSet<string>(source.m_Keywords);
        }

        public Shader shader { get => m_Shader; set => m_Shader = value; }

        public Color color { get => GetColor(ColorId); set => SetColor(ColorId, value); }

        public Texture mainTexture
        {
            get => m_Values.TryGetValue(MainTex, out object v) ? v as Texture : null;
            set => m_Values[MainTex] = value;
        }

        public Vector2 mainTextureOffset
        {
            get => m_Values.TryGetValue(Shader.PropertyToID("_MainTex_Offset"), out object v) ? (Vector2)v : Vector2.zero;
            set => m_Values[Shader.PropertyToID("_MainTex_Offset")] = value;
        }

        public Vector2 mainTextureScale
        {
            get => m_Values.TryGetValue(Shader.PropertyToID("_MainTex_Scale"), out object v) ? (Vector2)v : Vector2.one;
            set => m_Values[Shader.PropertyToID("_MainTex_Scale")] = value;
        }

        public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);
        public void SetColor(int nameID, Color value) => m_Values[nameID] = value;
        public Color GetColor(string name) => GetColor(Shader.PropertyToID(name));
        public Color GetColor(int nameID) => m_Values.TryGetValue(nameID, out object v) && v is Color c ? c : (nameID == ColorId ? Color.white : Color.clear);

        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
        public void SetFloat(int nameID, float value) => m_Values[nameID] = value;
        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));
        public float GetFloat(int nameID) => m_Values.TryGetValue(nameID, out object v) && v is float f ? f : 0f;

        public void EnableKeyword(string keyword) => m_Keywords.Add(keyword);
        public void DisableKeyword(string keyword) => m_Keywords.Remove(keyword);
    }
}
