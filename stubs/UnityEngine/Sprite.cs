// Stand-in for the Unity engine's Sprite (UnityEngine): a named part of a texture with its size in world units.
namespace UnityEngine {
    public sealed class Sprite : Object {
        private Texture2D m_Texture;
        private Rect m_Rect;
        private Vector2 m_Pivot;
        private float m_PixelsPerUnit;

        private Sprite() {
        }

        public Texture2D texture { get { return m_Texture; } }

        // Local bounds around the pivot, in world units; the engine gives sprites a depth of 0.2.
        public Bounds bounds {
            get {
                Vector2 size = new Vector2(m_Rect.width / m_PixelsPerUnit, m_Rect.height / m_PixelsPerUnit);
                Vector3 center = new Vector3((0.5f - m_Pivot.x) * size.x, (0.5f - m_Pivot.y) * size.y, 0f);
                return new Bounds(center, new Vector3(size.x, size.y, 0.2f));
            }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) {
            return Create(texture, rect, pivot, 100f);
        }

        // pivot is relative to the rect (0..1).
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) {
            Sprite s = new Sprite();
            s.m_Texture = texture;
            s.m_Rect = rect;
            s.m_Pivot = pivot;
            s.m_PixelsPerUnit = pixelsPerUnit > 0f ? pixelsPerUnit : 100f;
            return s;
        }
    }
}
