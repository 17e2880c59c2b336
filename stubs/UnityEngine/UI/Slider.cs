// Stand-in for Unity's UnityEngine.UI.Slider: clamps its value and raises onValueChanged; a press or drag on it sets the
// value from the pointer's place across its width, as Unity's does; draws nothing.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Slider : Selectable, IPointerDownHandler, IDragHandler
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] RectTransform m_FillRect;
        [SerializeField] float m_MinValue = 0f;
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] protected float m_Value;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

        public RectTransform fillRect { get => m_FillRect; set => m_FillRect = value; }
        public float minValue { get => m_MinValue; set { m_MinValue = value; Set(m_Value, true); } }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value, true); } }
        public SliderEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        /// Clamped to [minValue, maxValue]; a change raises onValueChanged.
        public virtual float value { get => m_Value; set => Set(value, true); }

        protected virtual void Set(float input, bool sendCallback)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_Value == v) return;
            m_Value = v;
            if (sendCallback) m_OnValueChanged.Invoke(v);
        }

        public void OnPointerDown(PointerEventData eventData) => Follow(eventData);
        public void OnDrag(PointerEventData eventData) => Follow(eventData);

        /// The value at the pointer's place from the left edge (min) to the right edge (max) of the slider's rect.
        void Follow(PointerEventData eventData)
        {
            if (!interactable || !(transform is RectTransform rt)) return;
            Vector3 local = transform.InverseTransformPoint(eventData.position);
            Rect r = rt.rect;
            value = Mathf.Lerp(m_MinValue, m_MaxValue, Mathf.InverseLerp(r.xMin, r.xMax, local.x));
        }
    }
}
