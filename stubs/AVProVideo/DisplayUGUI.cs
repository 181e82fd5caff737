// Stand-in for AVPro Video's DisplayUGUI (RenderHeads.Media.AVProVideo): the UI graphic that shows a MediaPlayer's video; holds its tint colour, nothing is drawn.
using UnityEngine;

namespace RenderHeads.Media.AVProVideo {
    public class DisplayUGUI : MonoBehaviour {
        public Color color = Color.white;
    }
}
