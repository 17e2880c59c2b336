// Stand-in for Unity's UnityEngine.Input and Touch: nothing is pressed or touched on this machine.
namespace UnityEngine
{
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        public static int touchCount => 0;
        public static Vector3 mousePosition => Vector3.zero;

        public static float GetAxis(string axisName) => 0f;
        public static bool GetKey(KeyCode key) => false;
        public static bool GetKeyDown(KeyCode key) => false;
        public static bool GetMouseButtonDown(int button) => false;

        /// There are no touches (Unity would throw for any index); a blank touch comes back.
        public static Touch GetTouch(int index) => default(Touch);
    }
}
