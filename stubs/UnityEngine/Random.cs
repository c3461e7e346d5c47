// Stand-in for UnityEngine.Random (Unity cannot be had here): only the members the game and the other stand-ins call; fixed default seed so runs repeat.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_Rng = new System.Random(0);

        public static void InitState(int seed) => s_Rng = new System.Random(seed);

        public static float value => (float)s_Rng.NextDouble();
        public static float Range(float min, float max) => min + (max - min) * value;
        public static int Range(int min, int max) => max <= min ? min : s_Rng.Next(min, max);
    }
}
