// Stand-in for UnityEngine.Sprite (Unity cannot be had here): a sprite made from a texture.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        Texture2D m_Texture;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { m_Texture = texture };
        }

        public Texture2D texture { get { return m_Texture; } }
    }
}
