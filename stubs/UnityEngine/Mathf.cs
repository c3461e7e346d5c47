// Stand-in for UnityEngine.Mathf (Unity cannot be had here): only the members the game and the other stand-ins call.
using M = System.MathF;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = M.PI;
        public const float Infinity = float.PositiveInfinity;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;
        public const float Epsilon = float.Epsilon;

        public static float Abs(float f) => M.Abs(f);
        public static int Abs(int v) => System.Math.Abs(v);
        public static float Sin(float f) => M.Sin(f);
        public static float Cos(float f) => M.Cos(f);
        public static float Sqrt(float f) => M.Sqrt(f);
        public static float Pow(float f, float p) => M.Pow(f, p);
        public static float Min(float a, float b) => a < b ? a : b;
        public static int Min(int a, int b) => a < b ? a : b;
        public static float Max(float a, float b) => a > b ? a : b;
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
        public static float Clamp01(float value) => Clamp(value, 0f, 1f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float Floor(float f) => M.Floor(f);
        public static int FloorToInt(float f) => (int)M.Floor(f);
        public static int CeilToInt(float f) => (int)M.Ceiling(f);
        public static float Repeat(float t, float length) => Clamp(t - Floor(t / length) * length, 0f, length);
        public static bool Approximately(float a, float b) =>
            Abs(b - a) < Max(1e-6f * Max(Abs(a), Abs(b)), Epsilon * 8f);
    }
}
