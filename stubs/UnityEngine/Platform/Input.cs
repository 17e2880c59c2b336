// Stand-in for Unity's UnityEngine.Input and Touch: one finger, which the host (the start's typed drag) presses,
// moves and lets go; on a phone it is also the mouse's left button. Nothing is pressed otherwise.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        /// Input Manager's default sensitivity of the "Mouse X" and "Mouse Y" axes: axis units per pixel.
        const float AxisSensitivity = 0.1f;

        struct Step
        {
            public Vector2 position;
            public bool down;
            public Action<Touch> onPhase;
        }

        static readonly Queue<Step> s_Steps = new Queue<Step>();
        static Vector2 s_Position, s_Delta;
        static bool s_Down, s_Touching;
        static TouchPhase s_Phase;

        /// <summary>
        /// Host API: a drag the finger makes, one step a frame: it presses at from, moves by delta in equal steps
        /// over frames, and lets go. onPhase, if given, hears the finger each frame (Began, Moved, Ended) before Update.
        /// </summary>
        public static void Drag(Vector2 from, Vector2 delta, int frames, Action<Touch> onPhase = null)
        {
            lock (s_Steps)
            {
                frames = Math.Max(frames, 1);
                s_Steps.Enqueue(new Step { position = from, down = true, onPhase = onPhase });
                for (int i = 1; i <= frames; i++)
                    s_Steps.Enqueue(new Step { position = from + delta * ((float)i / frames), down = true, onPhase = onPhase });
                s_Steps.Enqueue(new Step { position = from + delta, down = false, onPhase = onPhase });
            }
        }

        /// <summary>Drops the finger's state and any queued drag (Engine.Reset).</summary>
        internal static void Clear()
        {
            lock (s_Steps) s_Steps.Clear();
            s_Down = s_Touching = false;
            s_Delta = Vector2.zero;
        }

        /// <summary>Takes the next step of the drag at the start of a frame (the engine calls it).</summary>
        internal static void NextFrame()
        {
            Step step;
            lock (s_Steps)
            {
                if (s_Steps.Count == 0)
                {
                    s_Down = s_Touching = false;
                    s_Delta = Vector2.zero;
                    return;
                }
                step = s_Steps.Dequeue();
            }
            bool wasDown = s_Down;
            s_Delta = wasDown ? step.position - s_Position : Vector2.zero;
            s_Position = step.position;
            s_Down = step.down;
            s_Touching = true;
            s_Phase = !step.down ? TouchPhase.Ended : !wasDown ? TouchPhase.Began : s_Delta == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved;
            step.onPhase?.Invoke(GetTouch(0));
        }

        static bool IsButton(KeyCode key) => key == KeyCode.Mouse0;

        public static int touchCount => s_Touching ? 1 : 0;
        public static Vector3 mousePosition => s_Position;

        /// "Mouse X" and "Mouse Y" are the finger's movement this frame; other axes rest at 0.
        public static float GetAxis(string axisName) =>
            axisName == "Mouse X" ? s_Delta.x * AxisSensitivity : axisName == "Mouse Y" ? s_Delta.y * AxisSensitivity : 0f;

        public static bool GetKey(KeyCode key) => IsButton(key) && s_Down;
        public static bool GetKeyDown(KeyCode key) => IsButton(key) && s_Touching && s_Phase == TouchPhase.Began;
        public static bool GetMouseButtonDown(int button) => button == 0 && GetKeyDown(KeyCode.Mouse0);

        /// The finger while it touches; Unity throws for any other index, and so does this.
        public static Touch GetTouch(int index)
        {
            if (index != 0 || !s_Touching) throw new ArgumentException("Index out of bounds.");
            return new Touch { fingerId = 0, position = s_Position, deltaPosition = s_Delta, phase = s_Phase };
        }
    }
}
