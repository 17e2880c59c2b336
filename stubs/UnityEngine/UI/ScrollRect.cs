// Stand-in for Unity's UnityEngine.UI.ScrollRect: holds its content, flags and normalized position; draws nothing.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class ScrollRect : UnityEngine.EventSystems.UIBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] RectTransform m_Content;
        [SerializeField] RectTransform m_Viewport;
        [SerializeField] bool m_Horizontal = true;
        [SerializeField] bool m_Vertical = true;
        [SerializeField] bool m_Inertia = true;
        /// <summary>
        /// Unity derives this from the content's place within the viewport and moves the content
        /// when it is set; here it is only a stored value, and content never moves.
        /// </summary>
        [SerializeField] Vector2 m_NormalizedPosition = new Vector2(0f, 1f);
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        public RectTransform content { get => m_Content; set => m_Content = value; }
        public RectTransform viewport { get => m_Viewport; set => m_Viewport = value; }
        public bool horizontal { get => m_Horizontal; set => m_Horizontal = value; }
        public bool vertical { get => m_Vertical; set => m_Vertical = value; }
        public bool inertia { get => m_Inertia; set => m_Inertia = value; }
        public ScrollRectEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        /// Setting a new position raises onValueChanged.
        public Vector2 normalizedPosition
        {
            get => m_NormalizedPosition;
            set
            {
                if (m_NormalizedPosition == value) return;
                m_NormalizedPosition = value;
                m_OnValueChanged.Invoke(value);
            }
        }

        public float horizontalNormalizedPosition
        {
            get => m_NormalizedPosition.x;
            set => normalizedPosition = new Vector2(value, m_NormalizedPosition.y);
        }

        public float verticalNormalizedPosition
        {
            get => m_NormalizedPosition.y;
            set => normalizedPosition = new Vector2(m_NormalizedPosition.x, value);
        }
    }
}
