// Stand-in for the Standard Assets image effect ScreenOverlay (UnityStandardAssets.ImageEffects): holds the overlay's strength; nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects {
    public class ScreenOverlay : MonoBehaviour {
        public float intensity = 1f;
    }
}
