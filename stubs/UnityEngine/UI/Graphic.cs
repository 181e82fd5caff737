// Stand-in for the Unity engine's UI graphics (UnityEngine.UI): Graphic and Image; nothing is drawn.
namespace UnityEngine.UI {
    public class Graphic : MonoBehaviour {
        public Color color { get; set; } = Color.white;
    }

    public class Image : Graphic {
        public Sprite sprite { get; set; }
    }
}
