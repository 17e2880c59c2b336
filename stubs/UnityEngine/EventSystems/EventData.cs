// Stand-in for Unity's UnityEngine.EventSystems.BaseEventData and PointerEventData: hold the event's values.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        /// The pointer's position on screen, in pixels.
        public Vector2 position { get; set; }

        /// The pointer's movement since the last event, in pixels.
        public Vector2 delta { get; set; }
    }
}
