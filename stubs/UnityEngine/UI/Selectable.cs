// Stand-in for Unity's UnityEngine.UI.Selectable: holds interactable and its target graphic; draws nothing.
namespace UnityEngine.UI
{
    public class Selectable : UnityEngine.EventSystems.UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        [SerializeField] Graphic m_TargetGraphic;

        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public Graphic targetGraphic { get => m_TargetGraphic; set => m_TargetGraphic = value; }

        /// The target graphic when it is an Image.
        public Image image { get => m_TargetGraphic as Image; set => m_TargetGraphic = value; }

        /// As in Unity, an unset target graphic becomes the Graphic on the same object.
        protected virtual void Awake()
        {
            if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>();
        }
    }
}
