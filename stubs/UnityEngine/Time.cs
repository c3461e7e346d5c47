// Stand-in for UnityEngine.Time (Unity cannot be had here): game time from Engine's frame loop,
// where a frame is one fixed step.
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get { return Engine.time; } }
        public static float deltaTime { get { return Engine.FrameTime; } }
        public static float fixedDeltaTime { get { return Engine.FrameTime; } }
    }
}
