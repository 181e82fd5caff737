// Stand-in for the Unity engine's Renderer and SpriteRenderer (UnityEngine): nothing is drawn; bounds come from the sprite and the transform, isVisible from the main camera's view.
namespace UnityEngine {
    public class Renderer : Component {
        private string m_SortingLayerName = "Default";

        public bool enabled { get; set; } = true;

        public string sortingLayerName {
            get { return m_SortingLayerName; }
            set { m_SortingLayerName = string.IsNullOrEmpty(value) ? "Default" : value; }
        }

        // World-space box of what is drawn; size 0 at the position when nothing is.
        public virtual Bounds bounds {
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        // Drawn, and its bounds overlap the main camera's view.
        public bool isVisible {
            get {
                Camera cam = Camera.main;
                if (!enabled || destroyed || !m_GameObject.activeInHierarchy || (object)cam == null || !HasContent) {
                    return false;
                }
                Bounds b = bounds;
                Rect view = cam.ViewRect();
                return b.min.x <= view.xMax && b.max.x >= view.xMin && b.min.y <= view.yMax && b.max.y >= view.yMin;
            }
        }

        internal virtual bool HasContent { get { return false; } }
    }

    public sealed class SpriteRenderer : Renderer {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        // The sprite's local box through the transform, rotation included.
        public override Bounds bounds {
            get {
                if (sprite == null) {
                    return base.bounds;
                }
                Bounds local = sprite.bounds;
                return transform.WorldBox(local.center, local.extents);
            }
        }

        internal override bool HasContent { get { return sprite != null; } }
    }
}
