// Stand-in for UnityEngine.Texture, TextureFormat and Texture2D (Unity cannot be had here): real
// pixels, rows bottom to top, raw data in RGBA32's byte order.
using System;

namespace UnityEngine
{
    public enum TextureFormat { RGBA32 = 4 }

    public class Texture : Object
    {
        internal int m_Width, m_Height;

        public int width { get { return m_Width; } }
        public int height { get { return m_Height; } }
    }

    public sealed class Texture2D : Texture
    {
        Color32[] m_Pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        /// <summary>
        /// This stub ignores the format and mipChain: it always keeps one level of Color32.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { Resize(width, height); }


        /// <summary>
        /// Out-of-range coordinates are always clamped to the edge here. Unity clamps or repeats
        /// them according to wrapMode.
        /// </summary>
        int Index(int x, int y) { return Mathf.Clamp(y, 0, m_Height - 1) * m_Width + Mathf.Clamp(x, 0, m_Width - 1); }

        public Color GetPixel(int x, int y) { return m_Pixels[Index(x, y)]; }

        public Color[] GetPixels() { return Array.ConvertAll(m_Pixels, c => (Color)c); }

        public void SetPixels(Color[] colors) { SetPixels32(Array.ConvertAll(colors, c => (Color32)c)); }

        public Color32[] GetPixels32() { return (Color32[])m_Pixels.Clone(); }

        public void SetPixels32(Color32[] colors)
        {
            if (colors.Length < m_Pixels.Length) throw new ArgumentException("Array size must be at least width*height");
            Array.Copy(colors, m_Pixels, m_Pixels.Length);
        }

        /// <summary>
        /// Empty in this stub, unlike Unity, which uploads the pixels to the GPU on Apply.
        /// </summary>
        public void Apply(bool updateMipmaps = true) { }

        // Unity leaves the contents undefined; here they are cleared.
        public bool Resize(int width, int height)
        {
            m_Width = width;
            m_Height = height;
            m_Pixels = new Color32[width * height];
            return true;
        }

        // RGBA32: bytes R, G, B, A per pixel.
        public void LoadRawTextureData(byte[] data)
        {
            if (data.Length < m_Pixels.Length * 4) throw new ArgumentException("LoadRawTextureData: not enough data provided (will result in overread).");
            for (int i = 0, j = 0; i < m_Pixels.Length; i++, j += 4)
                m_Pixels[i] = new Color32(data[j], data[j + 1], data[j + 2], data[j + 3]);
        }
    }
}
