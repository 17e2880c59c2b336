// Stand-in for Unity's UnityEngine.Renderer: holds its materials and flags; draws nothing.
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material m_Material;
        [SerializeField] int m_SortingOrder;
        bool m_Instanced;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }

        public Material sharedMaterial
        {
            get => m_Material ??= new Material((Shader)null);
            set { m_Material = value; m_Instanced = false; }
        }

        /// This renderer's own copy of the shared material, made on first use, as in Unity.
        public Material material
        {
            get
            {
                if (!m_Instanced) { m_Material = new Material(sharedMaterial); m_Instanced = true; }
                return m_Material;
            }
            set { m_Material = value; m_Instanced = true; }
        }
    }
}
