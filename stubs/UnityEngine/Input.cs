// Stand-in for UnityEngine.Input (Unity cannot be had here): one pointer that the host presses,
// moves and lifts, seen as mouse button 0 and as touch 0.
namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3 }

    public struct Touch
    {
        public int fingerId { get; internal set; }
        public Vector2 position { get; internal set; }
        public TouchPhase phase { get; internal set; }
    }

    public static class Input
    {
        static Vector2 s_Pos, s_LastPos;
        static bool s_Held, s_PressedSince, s_ReleasedSince, s_Down, s_Up, s_Moved;

        // Stand-in only: the host puts the pointer down at a screen point, or moves it there.
        public static void Press(Vector2 screenPos)
        {
            if (!s_Held) s_PressedSince = true;
            s_Held = true;
            s_Pos = screenPos;
        }

        // Stand-in only: the host lifts the pointer.
        public static void Release()
        {
            if (s_Held) s_ReleasedSince = true;
            s_Held = false;
        }

        internal static void Reset()
        {
            s_Held = s_PressedSince = s_ReleasedSince = s_Down = s_Up = s_Moved = false;
            s_Pos = s_LastPos = Vector2.zero;
        }

        internal static void BeginFrame()
        {
            s_Down = s_PressedSince;
            s_Up = s_ReleasedSince;
            s_PressedSince = s_ReleasedSince = false;
            s_Moved = s_Pos != s_LastPos;
            s_LastPos = s_Pos;
        }

        public static Vector3 mousePosition { get { return s_Pos; } }

        public static bool GetMouseButton(int button) { return button == 0 && (s_Held || s_Down); }

        public static bool GetMouseButtonDown(int button) { return button == 0 && s_Down; }

        public static bool GetMouseButtonUp(int button) { return button == 0 && s_Up; }

        public static int touchCount { get { return s_Held || s_Down || s_Up ? 1 : 0; } }

        public static Touch GetTouch(int index)
        {
            TouchPhase phase = s_Down ? TouchPhase.Began : !s_Held ? TouchPhase.Ended : s_Moved ? TouchPhase.Moved : TouchPhase.Stationary;
            return new Touch { fingerId = 0, position = s_Pos, phase = phase };
        }
    }
}
