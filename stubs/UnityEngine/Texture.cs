// Stand-in for the Unity engine's Texture and Texture2D (UnityEngine): image assets known by name and size only.
namespace UnityEngine {
    public class Texture : Object {
        internal int m_Width;
        internal int m_Height;

        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
    }

    public class Texture2D : Texture {
        public Texture2D(int width, int height) {
            m_Width = width;
            m_Height = height;
        }
    }
}
