// Stand-in for UnityEngine.Bounds (Unity cannot be had here): only the members the game and the other stand-ins call.
namespace UnityEngine
{
    public struct Bounds
    {
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }

        public Vector3 center { get; set; }
        public Vector3 size { get; set; }
    }
}
