// Stand-ins for UnityEngine.Shader, Material, Mesh, MeshFilter, Renderer, SpriteRenderer and
// TrailRenderer (Unity cannot be had here): nothing is drawn; they keep what is set, and the host
// says when a renderer is on screen.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        // Every name is taken as a shader in the build; the same name gives the same shader.
        public static Shader Find(string name)
        {
            if (!s_Shaders.TryGetValue(name, out Shader s)) s_Shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        readonly List<string> m_TexNames = new List<string>();
        readonly List<Texture> m_Textures = new List<Texture>();

        public Material(Shader shader) { this.shader = shader; }

        public Shader shader { get; set; }

        public void SetTexture(string name, Texture value)
        {
            int i = m_TexNames.IndexOf(name);
            if (i < 0) { m_TexNames.Add(name); m_Textures.Add(value); }
            else m_Textures[i] = value;
        }
    }

    public sealed class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        Vector2[] m_UV = new Vector2[0];
        int[] m_Triangles = new int[0];
        Vector4[] m_Tangents = new Vector4[0];

        // Like Unity, the arrays are copied in and out.
        public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = (Vector3[])value.Clone(); } }
        public Vector2[] uv { get { return (Vector2[])m_UV.Clone(); } set { m_UV = (Vector2[])value.Clone(); } }
        public int[] triangles { get { return (int[])m_Triangles.Clone(); } set { m_Triangles = (int[])value.Clone(); } }
        public Vector4[] tangents { get { return (Vector4[])m_Tangents.Clone(); } set { m_Tangents = (Vector4[])value.Clone(); } }

        public void RecalculateNormals() { }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public class Renderer : Component
    {
        bool m_Enabled = true;
        Material[] m_Materials = new Material[0];
        [System.NonSerialized] bool m_Visible;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";

        // On screen as the host reports it (Unity: seen by any camera).
        public bool isVisible { get { return m_Visible; } }

        // Stand-in only: the host moves the renderer on or off screen; Unity then sends
        // OnBecameVisible / OnBecameInvisible to the scripts on its object.
        public void SetVisible(bool visible)
        {
            if (m_Visible == visible) return;
            m_Visible = visible;
            gameObject.SendMessage(visible ? "OnBecameVisible" : "OnBecameInvisible");
        }

        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }

        public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = (Material[])value.Clone(); } }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                if (m_Materials.Length == 0) m_Materials = new Material[1];
                m_Materials[0] = value;
            }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class TrailRenderer : Renderer { }
}
