// Stand-ins for UnityEngine.RaycastHit, MeshCollider and Physics (Unity cannot be had here): a ray
// against the triangles of mesh colliders, as the paint tool uses it to find the texel.
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        // The hit's UV, interpolated across the triangle.
        public Vector2 textureCoord { get; internal set; }
        public MeshCollider collider { get; internal set; }
    }

    public sealed class MeshCollider : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public static class Physics
    {
        // The nearest front-facing triangle of a mesh collider on an active object whose layer is in
        // layerMask (Unity's queries skip back faces by default).
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            double best = maxDistance;
            bool found = false;
            D o = new D(ray.origin), d = new D(ray.direction);
            foreach (GameObject go in Engine.Live())
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (MeshCollider mc in go.GetComponents<MeshCollider>())
                {
                    Mesh mesh = mc.sharedMesh;
                    if (mesh == null) continue;
                    Vector3[] v = mesh.vertices;
                    Vector2[] uv = mesh.uv;
                    int[] tri = mesh.triangles;
                    Vector3 s = mc.transform.lossyScale;
                    double side = s.x * s.y * s.z < 0 ? -1 : 1;
                    for (int i = 0; i + 2 < tri.Length; i += 3)
                    {
                        // Möller–Trumbore in doubles; det > 0 when the ray meets the front face.
                        D a = new D(mc.transform.TransformPoint(v[tri[i]]));
                        D e1 = new D(mc.transform.TransformPoint(v[tri[i + 1]])) - a, e2 = new D(mc.transform.TransformPoint(v[tri[i + 2]])) - a;
                        D p = D.Cross(d, e2);
                        double det = D.Dot(e1, p) * side;
                        if (det < 1e-12) continue;
                        D q = o - a;
                        double u = D.Dot(q, p) * side / det;
                        if (u < 0 || u > 1) continue;
                        D qe = D.Cross(q, e1);
                        double w = D.Dot(d, qe) * side / det, t = D.Dot(e2, qe) * side / det;
                        if (w < 0 || u + w > 1 || t < 0 || t > best) continue;
                        best = t;
                        found = true;
                        Vector2 tc = Vector2.zero;
                        if (uv.Length == v.Length)
                        {
                            Vector2 u0 = uv[tri[i]], u1 = uv[tri[i + 1]], u2 = uv[tri[i + 2]];
                            tc = new Vector2((float)(u0.x * (1 - u - w) + u1.x * u + u2.x * w), (float)(u0.y * (1 - u - w) + u1.y * u + u2.y * w));
                        }
                        hitInfo = new RaycastHit { point = ray.GetPoint((float)t), distance = (float)t, textureCoord = tc, collider = mc };
                    }
                }
            }
            return found;
        }

        struct D
        {
            public double x, y, z;
            public D(double x, double y, double z) { this.x = x; this.y = y; this.z = z; }
            public D(Vector3 v) : this(v.x, v.y, v.z) { }
            public static D operator -(D a, D b) { return new D(a.x - b.x, a.y - b.y, a.z - b.z); }
            public static double Dot(D a, D b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
            public static D Cross(D a, D b) { return new D(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
        }
    }
}
